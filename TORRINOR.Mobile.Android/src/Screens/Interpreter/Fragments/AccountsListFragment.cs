/*
 * Shows a list of accounts where each row has a company name, account info and a circular image,
 * and no row can be selected. The fragment gives BaseListAdapter a delegate that builds each row
 * view, and AccountsAdapter marks every position as disabled.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Membership;
using Android.Text;

using AppCompatEditText = Android.Support.V7.Widget.AppCompatEditText;
using AppCompatCheckBox = Android.Support.V7.Widget.AppCompatCheckBox;
using TORRINOR.Mobile.UIController.Helpers;
using Android.App;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class AccountsListFragment : BaseListFragment<AccountItemModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_list_accounts;

        protected override BaseListAdapter<AccountItemModel> GetListAdapter()
        {
            // The delegate reuses convertView when the list hands back a recycled row and inflates
            // item_account only when it is null. Every field is written on each call, so a
            // recycled row never keeps text or an image from its earlier item.
            return new AccountsAdapter((item, convertView, parent, position) =>
            {
                if (convertView == null)
                {
                    var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                    convertView = inflater.Inflate(Resource.Layout.item_account, null);
                }

                var ivAccount = convertView.FindViewById<AppCompatImageView>(Resource.Id.account_iv_account);
                var tvAccount = convertView.FindViewById<TextView>(Resource.Id.account_tv_account);
                var tvCompanyName = convertView.FindViewById<TextView>(Resource.Id.account_tv_company_name);
                tvCompanyName.Text = item.CompanyName;
                tvAccount.Text = item.AccountInfo;

                // Loads the image at item.ImageUrl into the row's image view as a circular bitmap.
                TORRINOR.Mobile.Android.Helpers.ImageHelper.ApplyCircularBitmap(ivAccount, item.ImageUrl, false);

                return convertView;
            });
        }
    }

    internal class AccountsAdapter : BaseListAdapter<AccountItemModel>
    {
        public AccountsAdapter(Func<AccountItemModel, View, ViewGroup, int, View> getView) 
            : base(getView)
        {
        }

        /// <summary>
        /// Returning false for every position makes all rows non-clickable and non-selectable, so
        /// the list only displays data.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }
    }
}
