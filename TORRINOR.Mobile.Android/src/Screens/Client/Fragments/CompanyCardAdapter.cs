/*
 * Shows a list of memberships as cards in a RecyclerView. OnCreateViewHolder inflates the card
 * layout and the holder looks up its subviews once; OnBindViewHolder fills them from the
 * membership at the given position. TouchDisabler, when added to a RecyclerView, takes every touch
 * so the list neither scrolls nor passes touches to its cards.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.UIController.Theming;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace TORRINOR.Mobile.Android.Screens.Client.Fragments
{
    public class CompanyCardAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Holds the caller's list by reference; changes to it show only after the adapter is
        /// notified.
        /// </summary>
        readonly System.Collections.Generic.IList<MembershipModel> _memberships;

        readonly Context _context;

        public override int ItemCount => _memberships.Count;

        public CompanyCardAdapter(Context context, System.Collections.Generic.IList<MembershipModel> memberships) : base()
        {
            _context = context;
            _memberships = memberships;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds only for holders made by OnCreateViewHolder; any other holder type
            // throws InvalidCastException.
            var clientCompanyHolder = (CompanyCardViewHolder)holder;

            clientCompanyHolder.MasterCompanyName.Text = _memberships[position].MasterCompanyAccountName;
            clientCompanyHolder.ClientCompanyName.Text = _memberships[position].CompanyAccountName;
            // Requests the master company image at size 128; with no image URL, null is passed to
            // LoadFromUrl.
            clientCompanyHolder.CompanyLogo.LoadFromUrl(_memberships[position].MasterCompanyImageUrl(128)?.ToString(), true);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView adds the card itself; parent is still
            // passed so its layout params apply.
            var companyCardView = LayoutInflater.From(_context).Inflate(Resource.Layout.cell_client_company_card, parent, false);
            return new CompanyCardViewHolder(companyCardView);
        }
    }

    internal class CompanyCardViewHolder : RecyclerView.ViewHolder
    {
        public AppCompatImageView CompanyLogo { get; private set; }

        public global::Android.Widget.TextView MasterCompanyName { get; private set; }

        public global::Android.Widget.TextView ClientCompanyName { get; private set; }

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java object; the three view properties
        /// stay null.
        /// </summary>
        public CompanyCardViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public CompanyCardViewHolder(View itemView) : base(itemView)
        {
            MasterCompanyName = itemView.FindViewById<global::Android.Widget.TextView>(Resource.Id.txt_master_company_name);
            ClientCompanyName = itemView.FindViewById<global::Android.Widget.TextView>(Resource.Id.txt_client_company_name);
            CompanyLogo = itemView.FindViewById<AppCompatImageView>(Resource.Id.iv_company_logo);
        }
        
    }

    internal sealed class TouchDisabler : Java.Lang.Object, RecyclerView.IOnItemTouchListener
    {
        public bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent @event)
        {
            // Returning true claims each touch, so RecyclerView routes the rest of the gesture to
            // OnTouchEvent below, which ignores it.
            return true;
        }

        public void OnRequestDisallowInterceptTouchEvent(bool disallow)
        {

        }

        public void OnTouchEvent(RecyclerView recyclerView, MotionEvent @event)
        {

        }
    }
}
