/*
 * Runs a supplied action whenever a gesture detector reports a double tap, then returns the base
 * listener's result; a null action is skipped.
 */
using System;

using Android.Views;

namespace TORRINOR.Mobile.Android.Listeners
{
    public class DoubleTapGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private readonly Action _action;

        public DoubleTapGestureListener(Action action)
        {
            _action = action;
        }

        public override bool OnDoubleTap(MotionEvent e)
        {
            _action?.Invoke();
            return base.OnDoubleTap(e);
        }
    }
}
