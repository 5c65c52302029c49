/*
 * Lets a pull-to-refresh container see touches without taking them away from its children.
 * Interception never claims a gesture, but down and cancel events are still passed to the base
 * touch handler. Any gesture that does reach this view's own OnTouchEvent is always consumed.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace TORRINOR.Mobile.Android.Widgets 
{
    [Register("com.norlaro.widgets.SwipeRefreshLayoutExtended")]
    public class SwipeRefreshLayoutExtended : SwipeRefreshLayout
    {
        public SwipeRefreshLayoutExtended(Context context) : base(context) { }

        public SwipeRefreshLayoutExtended(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected SwipeRefreshLayoutExtended(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                // Move and Up are not forwarded here; they reach OnTouchEvent only when no child
                // consumes them.
                case MotionEventActions.Down:
                    base.OnTouchEvent(ev);
                    break;
                case MotionEventActions.Move:
                    return false;
                case MotionEventActions.Cancel:
                    {
                        base.OnTouchEvent(ev);
                        break;
                    }
                case MotionEventActions.Up:
                    return false;
            }
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning true claims any gesture that reaches this view, so the view keeps
            // receiving the rest of that gesture's events.
            base.OnTouchEvent(e);
            return true;
        }

    }
}
