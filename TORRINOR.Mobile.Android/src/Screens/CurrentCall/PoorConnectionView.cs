/*
 * Shows one of two connection-warning icons, or neither, on a call screen. The layout is inflated
 * at construction and both image views are looked up once. UpdateUI then switches their visibility
 * for a State value. The poor-connection icon's drawable, when it is an AnimationDrawable, is
 * started only while that icon is visible and stopped whenever it is hidden.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using TORRINOR.Mobile.Android.Widgets;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class PoorConnectionView : BoundedLinearLayout
    {
        private AppCompatImageView _ivNoConnection;
        private AppCompatImageView _ivPoorConnection;

        /// <summary>
        /// Every constructor hands Initialize the Context property, which the base constructor has
        /// already set.
        /// </summary>
        public PoorConnectionView(Context context) : base(context)
        {
            Initialize(Context);
        }

        public PoorConnectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(Context);
        }

        public PoorConnectionView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(Context);
        }
        protected PoorConnectionView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }

        private void Initialize(Context context)
        {
            if (context == null)
                return;

            Inflate(context, Resource.Layout.poor_connection_view, this);

            _ivNoConnection = FindViewById<AppCompatImageView>(Resource.Id.no_connection);
            _ivPoorConnection = FindViewById<AppCompatImageView>(Resource.Id.poor_connection);
        }

        public enum State {
            None,
            PoorConnection,
            NoConnection
        }

        /// <summary>
        /// The IsRunning checks keep Start and Stop from being called twice, so repeated calls with
        /// the same state leave the animation as it is. For example, PoorConnection followed by
        /// NoConnection swaps the icons and stops the animation. A value outside the enum matches
        /// no case and changes nothing.
        /// </summary>
        public void UpdateUI(State state)
        {
            switch (state)
            {
                case State.None:
                    _ivNoConnection.Visibility = ViewStates.Gone;
                    _ivPoorConnection.Visibility = ViewStates.Gone;

                    if (_ivPoorConnection.Drawable is AnimationDrawable animation && animation.IsRunning)
                        animation.Stop();
                    break;
                case State.PoorConnection:
                    _ivNoConnection.Visibility = ViewStates.Gone;
                    _ivPoorConnection.Visibility = ViewStates.Visible;

                    if (_ivPoorConnection.Drawable is AnimationDrawable animationn && !animationn.IsRunning)
                        animationn.Start();
                    break;
                case State.NoConnection:
                    _ivNoConnection.Visibility = ViewStates.Visible;
                    _ivPoorConnection.Visibility = ViewStates.Gone;

                    if (_ivPoorConnection.Drawable is AnimationDrawable ani && ani.IsRunning)
                        ani.Stop();
                    break;
            }
        }
    }
}
