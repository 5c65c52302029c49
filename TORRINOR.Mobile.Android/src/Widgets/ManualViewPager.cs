/*
 * A ViewPager whose touch handling is gated by SwipingEnabled. When it is false, both OnTouchEvent
 * and OnInterceptTouchEvent return false without calling the base, so user swipes do not move
 * pages.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace TORRINOR.Mobile.Android.Widgets
{
    [Register("com.norlaro.widgets.ManualViewPager")]
    public class ManualViewPager : ViewPager
    {
        /// <summary>
        /// Defaults to false, so a newly created pager ignores swipes until this is set to true.
        /// </summary>
        public bool SwipingEnabled { set; get; }

        public ManualViewPager(Context context)
            : base(context)
        {
            
        }
        
        public ManualViewPager(Context context, IAttributeSet attrs):
            base(context, attrs)
        {
            
        }
        
        public ManualViewPager(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            
        }
        
        public override bool OnTouchEvent(MotionEvent e)
        {
            return SwipingEnabled && base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            return SwipingEnabled && base.OnInterceptTouchEvent(e);
        }
    }
}
