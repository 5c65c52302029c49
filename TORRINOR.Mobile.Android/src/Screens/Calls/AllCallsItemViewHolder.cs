/*
 * Holds references to the views of one call row in a RecyclerView list. Each view is looked up
 * once when the holder is created, so binding code can set them on every rebind without searching
 * the layout again.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace TORRINOR.Mobile.Android.Screens.Calls
{
    public class AllCallsItemViewHolder : RecyclerView.ViewHolder
    {
        public CardView CardView { get; private set; }
        public View VStatus { get; private set; }
        public AppCompatTextView TvLanguages { get; private set; }
        public AppCompatTextView TvServiceType { get; private set; }
        public AppCompatTextView TvDateTimeInfo { get; private set; }
        public AppCompatImageView IvScheduleIcon { get; private set; }
        public AppCompatTextView TvDuration { get; private set; }
        public AppCompatImageView IvCallTypeIcon { get; private set; }


        /// <summary>
        /// Constructor used by the Android runtime to wrap an existing Java object. It assigns no
        /// properties, so all of them stay null on this path.
        /// </summary>
        public AllCallsItemViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        /// <summary>
        /// Each child is found by its resource id inside the inflated row. FindViewById returns
        /// null when the row layout has no view with that id, so the matching property is then
        /// null.
        /// </summary>
        public AllCallsItemViewHolder(View itemView) : base(itemView)
        {
            CardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
            VStatus = itemView.FindViewById<View>(Resource.Id.vStatus);
            TvLanguages = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_languages);
            TvServiceType = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_service_type);
            TvDateTimeInfo = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_date_time_info);
            IvScheduleIcon = itemView.FindViewById<AppCompatImageView>(Resource.Id.iv_schedule_icon);
            TvDuration = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_duration);
            IvCallTypeIcon = itemView.FindViewById<AppCompatImageView>(Resource.Id.iv_call_type_icon);


        }
    }
}
