/*
 * Holds references to the views of one appointment row in the expenses list. AllExpensesScreen
 * fills these on each bind instead of searching the row layout every time.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace TORRINOR.Mobile.Android.Screens.Expenses
{
    public class AllExpensesItemViewHolder : RecyclerView.ViewHolder
    {
        public CardView CardView { get; private set; }
        public AppCompatTextView TvAppointmentId { get; private set; }
        public AppCompatTextView TvTotalAmount { get; private set; }
        public AppCompatTextView TvDateTime { get; private set; }
        public AppCompatImageView IvCompany { get; private set; }
        public AppCompatTextView TvCompanyName { get; private set; }
        public AppCompatTextView TvExpensesCount { get; private set; }

        /// <summary>
        /// Runtime wrapping constructor. It sets no properties, so every view reference stays null
        /// when the holder is created this way.
        /// </summary>
        public AllExpensesItemViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            
        }

        /// <summary>
        /// Looks up each child of the inflated all_expenses_item row by its id. A missing id gives
        /// a null property.
        /// </summary>
        public AllExpensesItemViewHolder(View itemView) : base(itemView)
        {
            CardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
            TvAppointmentId = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_appointment_id);
            TvTotalAmount = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_total_amount);
            TvDateTime = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_date_time);
            IvCompany = itemView.FindViewById<AppCompatImageView>(Resource.Id.iv_company);
            TvCompanyName = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_company_name);
            TvExpensesCount = itemView.FindViewById<AppCompatTextView>(Resource.Id.tv_expenses_count);
        }
    }
}
