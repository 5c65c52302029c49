/*
 * Forwards every RecyclerView scroll event to a required callback, passing the view and the
 * horizontal and vertical deltas after the base handler runs.
 */
using System;

using Android.Support.V7.Widget;

namespace TORRINOR.Mobile.Android.Listeners
{
    public class RecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        private readonly Action<RecyclerView, int, int> _onScrolled;

        public RecyclerViewOnScrollListener(Action<RecyclerView, int, int> onScrolled)
        {
            // A null callback is rejected here, which is why OnScrolled can invoke it without a
            // null check.
            this._onScrolled = onScrolled ?? throw new ArgumentNullException(nameof(onScrolled));
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            this._onScrolled.Invoke(recyclerView, dx, dy);
        }
    }
}
