/*
 * A generic RecyclerView adapter that passes view holder creation and binding to two callbacks
 * given to its constructor. A null Items list counts as zero rows. A null entry inside the list is
 * reported as a Loading row, so one list can mix items and progress rows. ProgressViewHolder holds
 * the progress bar for such a row.
 */
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Android.Helpers;
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Android.Adapters
{
    public class RecyclerViewAdapterBase<T> : RecyclerView.Adapter
        where T : class
    {
        /// <summary>
        /// Setting this replaces the whole list and refreshes every row. Null is allowed.
        /// </summary>
        public IList<T> Items
        {
            get => _items;
            set
            {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        private IList<T> _items = new List<T>();
        private readonly Action<RecyclerView.ViewHolder, T> _onBingViewHolder;
        private readonly Func<ViewGroup, int, RecyclerView.ViewHolder> _onCreateViewHolder;

        public RecyclerViewAdapterBase(Action<RecyclerView.ViewHolder, T> onBingViewHolder, Func<ViewGroup, int, RecyclerView.ViewHolder> onCreateViewHolder)
        {
            // Both callbacks are required; a null one throws here instead of on the first bind.
            _onBingViewHolder = onBingViewHolder ?? throw new ArgumentNullException(nameof(onBingViewHolder));
            _onCreateViewHolder = onCreateViewHolder ?? throw new ArgumentNullException(nameof(onCreateViewHolder));
        }

        /// <summary>
        /// Reports zero items while the list is null, like the other overrides that check for null.
        /// </summary>
        public override int ItemCount => Items?.Count ?? 0;

        /// <summary>
        /// Loading is 0 and Item is 1; these values reach the create callback as viewType.
        /// </summary>
        public enum ItemViewType
        {
            Loading,
            Item
        }

        /// <summary>
        /// For the list [a, null], position 0 gives Item (1) and position 1 gives Loading (0).
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (Items == null)
            {
                return (int)ItemViewType.Loading;
            }
            else if (Items[position] != null) //Item
            {
                return (int)ItemViewType.Item;
            }
            else //progress
            {
                return (int)ItemViewType.Loading;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (Items == null)
            {
                return;
            }

            // Null entries are passed on as well, so the bind callback must handle a null T for
            // loading rows.
            _onBingViewHolder(holder, Items[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (Items is null)
            {
                return null;
            }

            // The view type is passed through, so the callback can pick a layout for each
            // ItemViewType.
            return _onCreateViewHolder(parent, viewType);
        }
    }

    public class ProgressViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Only the View constructor sets this; the handle constructor leaves it null.
        /// </summary>
        public ContentLoadingProgressBar ProgressBar { get; private set; }

        public ProgressViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ProgressViewHolder(View itemView) : base(itemView)
        {
            // The layout must contain a PagesLoadingPB view; otherwise FindViewById returns null
            // and the next line throws.
            ProgressBar = itemView.FindViewById<ContentLoadingProgressBar>(Resource.Id.PagesLoadingPB);
            ProgressBar.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            Branding.TintProgressBar(ProgressBar);
        }
    }
}
