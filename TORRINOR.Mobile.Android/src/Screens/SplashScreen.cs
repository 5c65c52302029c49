/*
 * Shows the branded logo on the skin's secondary color and, one second after each resume, hands
 * off to ScreenManager's main screen with a fade.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Infrastructure.Common.IoC;

namespace TORRINOR.Mobile.Android.Screens
{
    [Activity(Theme = "@style/AppTheme.NorlaRo.Splash", LaunchMode = LaunchMode.SingleTask, MainLauncher = true)]
    public class SplashScreen : AppCompatActivity
    {
        private ImageView _ivLogo;
        private ViewGroup _lytRoot;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Tablets, per the isTablet boolean resource, are locked to portrait before the skin
            // and layout are set.
            if (Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UI_Splash);
            _lytRoot = FindViewById<ViewGroup>(Resource.Id.lyt_root);
            _ivLogo = FindViewById<ImageView>(Resource.Id.img_splash);

            _ivLogo.SetImageDrawable(Branding.GetLogoIcon(this));
        }

        protected override void OnStart()
        {
            base.OnStart();

            ApplyStyles();
        }

        protected override void OnResume()
        {
            base.OnResume();

            ShowMainScreen();
        }

        private void ApplyStyles()
        {
            // Applied in OnStart, after OnCreate has found the views.
            _lytRoot.SetBackgroundColor(Branding.SecondaryColor);
        }

        private async void ShowMainScreen()
        {
            // Each OnResume starts its own one-second wait, and this activity is not finished
            // here.
            await Task.Delay(1000);
            IoCHelper.Resolve<ScreenManager>().OpenMainScreen(this);
            // Sets the fade for the transition started by OpenMainScreen just above.
            OverridePendingTransition(Resource.Animation.FadeIn, Resource.Animation.FadeOut);
        }
    }
}
