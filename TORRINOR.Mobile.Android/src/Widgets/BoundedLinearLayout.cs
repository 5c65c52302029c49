/*
 * Caps how large a LinearLayoutCompat measures itself. Two settable pixel limits are applied to
 * the measure specs the parent passes in, and then the normal linear measurement runs, so children
 * are laid out inside the reduced size. A limit of zero or below leaves that dimension unbounded.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

namespace TORRINOR.Mobile.Android.Widgets
{
    public class BoundedLinearLayout : LinearLayoutCompat
    {
        private int _maxWidth;
        private int _maxHeight;

        public int MaxWidth
        {
            get => _maxWidth;
            set
            {
                // Skipping an equal value avoids an extra layout pass; any change requests layout
                // so the next OnMeasure applies the new cap.
                if (_maxWidth == value)
                    return;

                _maxWidth = value;
                RequestLayout();
            }
        }

        public int MaxHeight
        {
            get => _maxHeight;
            set
            {
                if (_maxHeight == value)
                    return;

                _maxHeight = value;
                RequestLayout();
            }
        }

        public BoundedLinearLayout(Context context) : base(context)
        {
        }

        public BoundedLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BoundedLinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected BoundedLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = MeasureSpec.GetSize(widthMeasureSpec);

            // This only ever shrinks the spec: with MaxWidth 600, an offered AT_MOST 1080 becomes
            // AT_MOST 600, while an offered 400 stays as it is; a spec of size 0 is never capped.
            if (MaxWidth > 0 && MaxWidth < width)
            {
                // The parent's mode is kept, so an EXACTLY spec stays exact at the smaller size.
                var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec(MaxWidth, widthMode);
            }

            var height = MeasureSpec.GetSize(heightMeasureSpec);
            if (MaxHeight > 0 && MaxHeight < height)
            {
                var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(MaxHeight, heightMode);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
