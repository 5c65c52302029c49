/*
 * A TextView drawn rotated by 90 degrees. Measuring swaps the width and height specs and the
 * results, and drawing rotates the canvas before the text Layout paints. The direction is fixed
 * once in Initialize from the gravity: bottom vertical gravity selects bottom-to-top text and is
 * rewritten to top, while any other gravity reads top-down.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Widgets
{
    public class VerticalTextView : TextView
    {
        private bool _topDown;

        public VerticalTextView(Context context) : 
            base(context)
        {
            Initialize();
        }

        public VerticalTextView(Context context, IAttributeSet attrs) : 
            base(context, attrs)
        {
            Initialize();
        }

        public VerticalTextView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Measures as if unrotated with the specs swapped, then swaps the measured size back,
            // so the text line runs along the view's height.
            base.OnMeasure(heightMeasureSpec, widthMeasureSpec);
            
            SetMeasuredDimension(MeasuredHeight, MeasuredWidth);
        }

        protected override void OnDraw(Canvas canvas)
        {
            Paint.Color = new Color(CurrentTextColor);
            Paint.DrawableState = GetDrawableState();
            
            canvas.Save();

            if (_topDown)
            {
                // For top-down text, the origin moves to the right edge and the canvas rotates
                // clockwise.
                canvas.Translate(Width, 0);
                canvas.Rotate(90);
            }
            else
            {
                var left = 0f;

                if (Width > Paint.TextSize)
                {
                    // Centres the line across the width: a width of 60 and a text size of 20 give
                    // a left offset of 20.
                    left = (Width - Paint.TextSize) / 2f;
                }

                canvas.Translate(left, Height);
                canvas.Rotate(-90);
            }
            
            canvas.Translate(CompoundPaddingLeft, ExtendedPaddingTop);

            Layout?.Draw(canvas);
            canvas.Restore();
        }

        private void Initialize()
        {
            var gravity = Gravity;

            if (global::Android.Views.Gravity.IsVertical(gravity) && (int)(gravity & GravityFlags.VerticalGravityMask) == (int)GravityFlags.Bottom)
            {
                // Keeps the horizontal gravity bits and replaces bottom with top for the rotated
                // layout.
                Gravity = (gravity & GravityFlags.HorizontalGravityMask) | GravityFlags.Top;
                _topDown = false;
            }
            else _topDown = true;
        }
    }
}
