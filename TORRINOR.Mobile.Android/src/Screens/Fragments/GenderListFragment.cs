/*
 * Lists gender choices for call selection: the base list fragment builds the view, OnCreateView
 * restyles its toolbar, and the adapter renders each model as one text row, activated when it
 * equals SelectedItem.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
    public class GenderListFragment : BaseListFragment<GenderToCallSelectionListItemModel>
    {
        protected override int LayoutId => Resource.Layout.gender_list_fragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var result = base.OnCreateView(inflater, container, savedInstanceState);
            var toolbar = result.FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetBackgroundColor(Color.White);
            // Clearing the icon removes the toolbar's navigation button, so the list shows no back
            // arrow of its own.
            toolbar.NavigationIcon = null;

            return result;
        }

        protected override BaseListAdapter<GenderToCallSelectionListItemModel> GetListAdapter()
        {
            return new BaseListAdapter<GenderToCallSelectionListItemModel>((item, convertView, parent, position) =>
            {
                // Inflate only when the list has no row view to recycle.
                if (convertView == null)
                {
                    var inflater = (LayoutInflater)Context.GetSystemService(global::Android.Content.Context.LayoutInflaterService);
                    convertView = inflater.Inflate(Resource.Layout.item_select, null, false);
                }

                // The cast relies on the root view of item_select being a TextView.
                var textView = (TextView)convertView;
                textView.Text = item.Text;
                // Set on every bind, not only when true, because a recycled row keeps the
                // activated state of the item it showed before.
                textView.Activated = item.Equals(SelectedItem);

                return convertView;
            });
        }
    }
}
