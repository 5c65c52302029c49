/*
 * A five-star rating control that inflates widget_rating into itself and shows a fractional rating
 * by choosing one of three images per star. Every change goes through UpdateRating, which stores
 * the value, redraws all five stars from offsets of that value and raises ValueChanged. Stars
 * become tappable, setting whole ratings 1 to 5, only if the view is clickable when Initialize
 * runs.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Widgets
{
    [Register("com.norlaro.widgets.RatingView")]
    public class RatingView : LinearLayout
    {
        private ImageView _ivStar1;
        private ImageView _ivStar2;
        private ImageView _ivStar3;
        private ImageView _ivStar4;
        private ImageView _ivStar5;

        private double _rating;

        public double Rating
        {
            get => _rating;
            set
            {
                // Equal values are skipped, so setting the property raises ValueChanged only on a
                // real change. The click handlers bypass this check.
                if (_rating != value)
                {
                    UpdateRating(value);
                }
            }
        }

        public RatingView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }
        
        public RatingView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }
        
        public RatingView(IntPtr handle, JniHandleOwnership owner)
            : base(handle, owner)
        {
            Initialize();
        }
        
        private void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.widget_rating, this);

            _ivStar1 = FindViewById<ImageView>(Resource.Id.iv_star_1);
            _ivStar2 = FindViewById<ImageView>(Resource.Id.iv_star_2);
            _ivStar3 = FindViewById<ImageView>(Resource.Id.iv_star_3);
            _ivStar4 = FindViewById<ImageView>(Resource.Id.iv_star_4);
            _ivStar5 = FindViewById<ImageView>(Resource.Id.iv_star_5);

            // The container itself is made non-clickable, and tap handling moves to the five
            // stars.
            if (Clickable)
            {
                Clickable = false;

                _ivStar1.Click += (sender, args) => UpdateRating(1);
                _ivStar2.Click += (sender, args) => UpdateRating(2);
                _ivStar3.Click += (sender, args) => UpdateRating(3);
                _ivStar4.Click += (sender, args) => UpdateRating(4);
                _ivStar5.Click += (sender, args) => UpdateRating(5);
            }

            // Starts at zero stars and raises ValueChanged during construction, before any outside
            // subscriber can attach.
            UpdateRating(0);
        }

        private void UpdateRating(double rating)
        {
            _rating = rating;

            UpdateStar(_ivStar1, rating);
            // Each star gets the rating minus its index. Rating 3.5 gives offsets 3.5, 2.5, 1.5,
            // 0.5 and -0.5: three full stars, one half star and one empty.
            UpdateStar(_ivStar2, rating - 1);
            UpdateStar(_ivStar3, rating - 2);
            UpdateStar(_ivStar4, rating - 3);
            UpdateStar(_ivStar5, rating - 4);

            ValueChanged?.Invoke(rating);
        }

        private void UpdateStar(ImageView image, double fillAmount)
        {
            if(image==null)return;
            
            // An offset of at least 0.75 shows rating_2 and at least 0.25 shows rating_1.
            // Otherwise the star is unfilled, so 2.2 gives stars 1 and 2 full and star 3 empty.
            if (fillAmount >= 0.75f)
            {
                image.SetImageResource(Resource.Drawable.rating_2);
            }
            else if (fillAmount >= 0.25f)
            {
                image.SetImageResource(Resource.Drawable.rating_1);
            }
            else
            {
                image.SetImageResource(Resource.Drawable.rating_unfilled);
            }
        }

        public event Action<double> ValueChanged;
    }
}
