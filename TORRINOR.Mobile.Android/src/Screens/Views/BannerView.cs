using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens.Views
{
    /// <summary>
    /// An implementation about <see cref="BannerView"/> on Android.
    /// </summary>
    public class BannerView : LinearLayoutCompat
    {
        private AppCompatTextView _tvHeader;
        private AppCompatTextView _tvMessage;
        private AppCompatImageView _ivIcon;
        
        /// <summary>
        /// Gets and sets placeholder text in header.
        /// </summary>
        public string HeaderText
        {
            get => _tvHeader.Text;
            set => _tvHeader.Text = value;
        }
        
        /// <summary>
        /// Gets and sets placeholder text in message.
        /// </summary>
        public string MessageText
        {
            get => _tvMessage.Text;
            set => _tvMessage.Text = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BannerView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public BannerView(Context context) : base(context)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BannerView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="attrs">The attributes.</param>
        public BannerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BannerView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="attrs">The attributes.</param>
        /// <param name="defStyleAttr">The definition style attribute.</param>
        public BannerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BannerView"/> class.
        /// </summary>
        /// <param name="javaReference">The java reference.</param>
        /// <param name="transfer">The transfer.</param>
        protected BannerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }
        
        /// <summary>
        /// The Java-handle constructor can supply a null Context. In that case nothing is inflated,
        /// and the text properties would then throw because their views are null.
        /// </summary>
        private void Initialize(Context context)
        {
            if (context != null)
            {
                // Inflate with this view as root attaches the layout's children straight to the
                // banner.
                Inflate(context, Resource.Layout.UI_BannerView, this);
                _tvHeader = FindViewById<AppCompatTextView>(Resource.Id.tv_header);
                // Both texts use the info-box dark text colour, read from the theme once when the
                // view is created; later theme changes do not update it.
                _tvHeader.SetTextColor(ThemeHelper.Theme.GetInfoBoxDarkTextColor().ToAndroidColor());
                _tvMessage = FindViewById<AppCompatTextView>(Resource.Id.tv_message);
                _tvMessage.SetTextColor(ThemeHelper.Theme.GetInfoBoxDarkTextColor().ToAndroidColor());
                _ivIcon = FindViewById<AppCompatImageView>(Resource.Id.img_icon);
            }
        }
    }
}
