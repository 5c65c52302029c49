/*
 * Runs a supplied action when a gesture detector confirms a single tap that no second tap
 * followed, then returns the base result; a null action is ignored.
 */
using System;

using Android.Views;

namespace TORRINOR.Mobile.Android.Listeners
{
    public class SingleTapGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private readonly Action _action;

        public SingleTapGestureListener(Action action)
        {
            _action = action;
        }

        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            _action?.Invoke();
            return base.OnSingleTapConfirmed(e);
        }
    }
}
