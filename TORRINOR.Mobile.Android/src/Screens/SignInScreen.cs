/*
 * Offers sign-in by email and password, Google or Microsoft, plus a password-recovery link and a
 * developer-settings entry on the logo. Every sign-in path ends either in the view model's
 * UserSignedIn event or, on start, in a check that the user is already authenticated. Either way,
 * HandleUserSignedIn applies the account's skin when branding is enabled and closes the screen.
 * Email sign-in is awaited, and its errors are shown with a retry that runs the attempt again with
 * the fields' current text. Handlers skip their work once IsDeactivated is true.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using TORRINOR.Mobile.Android.Dialogs;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens
{
    /// <summary>
    /// SingleTask keeps one instance per task, so launching it again reuses the existing one.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme.NorlaRo.Splash",
        ParentActivity = typeof(InterpreterHomeScreen),
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation)]
    public class SignInScreen : BaseActivity<SignInViewModel>, ICustomDialogPresenterScreen
    {
        private ViewGroup _root;
        private MaterialButton _btnSignInWithEmail;
        private TextView _lblDelimiter;
        private MaterialButton _btnSignInWithGoogle;
        private MaterialButton _btnSignInWithMicrosoft;
        private TextView _btnForgotPass;
        private EditText _etEmail;
        private EditText _etPassword;
        private AppCompatImageView _ivLogo;

        public override string Tag => "SignInScreen";

        /// <summary>
        /// Call-rate dialogs are never shown on this screen; every other dialog model is allowed.
        /// </summary>
        public bool ShouldShowDialog(IDialogModel dialogModel)
        {
            if (dialogModel is CallRateDialogModel)
            {
                return false;
            }
            
            return true;
        }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UI_SignIn);
            
            _root = FindViewById<ViewGroup>(Resource.Id.lyt_root);
            _ivLogo = FindViewById<AppCompatImageView>(Resource.Id.ic_logo);
            _ivLogo.Click += OnLogoClick;
            _etEmail = FindViewById<EditText>(Resource.Id.et_email);
            _etPassword = FindViewById<EditText>(Resource.Id.et_password);
            
            AddLoader(Resource.Id.pb_indicator);
            
            _btnSignInWithEmail = FindViewById<MaterialButton>(Resource.Id.btn_sign_in_with_email);
            _btnSignInWithEmail.Click += BtnSignInWithEmailOnClick;
            _lblDelimiter = FindViewById<TextView>(Resource.Id.lbl_delimiter);
            _btnSignInWithGoogle = FindViewById<MaterialButton>(Resource.Id.btn_sign_in_with_google);
            _btnSignInWithGoogle.Click += BtnSignInWithGoogleOnClick;
            _btnSignInWithMicrosoft = FindViewById<MaterialButton>(Resource.Id.btn_sign_in_with_microsoft);
            _btnSignInWithMicrosoft.Click += BtnSignInWithMicrosoftOnClick;
            _btnForgotPass = FindViewById<TextView>(Resource.Id.btn_forgot_password);
            _btnForgotPass.Click += OnRecoverPassClick;

            ApplyStyles();

            // Started without awaiting; the method checks IsDeactivated again after its image
            // load.
            LoadLogoImage();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Subscribed only while started, and OnStop removes it, which is why the current state
            // is also checked below.
            ViewModel.UserSignedIn += ViewModelOnUserSignedIn;
            
            // A sign-in that completed while the activity was stopped raised UserSignedIn with no
            // handler attached, so an authenticated, idle view model is handled here at once.
            if (!ViewModel.IsAuthenticating && ViewModel.IsAuthenticated)
            {
                HandleUserSignedIn();
            }
        }

        protected override void OnStop()
        {
            ViewModel.UserSignedIn -= ViewModelOnUserSignedIn;

            base.OnStop();
        }
        
        private async void LoadLogoImage()
        {
            if (IsDeactivated)
            {
                return;
            }

            // A null or empty path falls back to the default logo; unlike the menu logo, no
            // scaling is applied.
            string filePath = ViewModel.AppearanceManager.GetBrandingSignInLogoFilePath();

            Bitmap image;
            
            if (!string.IsNullOrEmpty(filePath))
            {
                Bitmap img = await Branding.LoadImageIfNeeded(filePath);
                image = img;
            }
            else
            {
                image = Branding.DefaultLogoImage;
            }

            // The activity may have been deactivated while the image loaded.
            if (IsDeactivated)
            {
                return;
            }
        
            _ivLogo.SetImageBitmap(image);
        }

        private void ApplyStyles()
        {
            _root.SetBackgroundColor(ThemeHelper.Theme.Primary.ToAndroidColor());

            _btnSignInWithEmail.SetTextColor(new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.DarkTypeColorPrimary.ToAndroidColor() }));
            // Each single-entry state list applies one color in all button states; email uses the
            // tertiary tint, while Google and Microsoft use the info tint.
            _btnSignInWithEmail.BackgroundTintList = new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.Tertiary.ToAndroidColor() });

            _lblDelimiter.SetTextColor(ThemeHelper.Theme.DarkTypeColorSecondary.ToAndroidColor());

            _btnSignInWithGoogle.SetTextColor(new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.DarkTypeColorPrimary.ToAndroidColor() }));
            _btnSignInWithGoogle.BackgroundTintList =
                new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.Info.ToAndroidColor() });

            _btnSignInWithMicrosoft.SetTextColor(new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.DarkTypeColorPrimary.ToAndroidColor() }));
            _btnSignInWithMicrosoft.BackgroundTintList =
                new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.Info.ToAndroidColor() });

            _btnForgotPass.SetTextColor(ThemeHelper.Theme.DarkTypeColorSecondary.ToAndroidColor());
        }

        /// <summary>
        /// Being async void, it also fits as the retry callback passed to ValidationHelper below;
        /// callers cannot await it.
        /// </summary>
        private async void TrySignIn()
        {
            if (IsDeactivated)
            {
                return;
            }

            // The fields are read at call time, so a retry uses whatever the user has typed since.
            await ViewModel.SignInWithEmail(_etEmail.Text, _etPassword.Text);

            if (IsDeactivated)
            {
                return;
            }

            // A retry calls this method again, which repeats the deactivation checks and the
            // validation.
            ValidationHelper.CheckOrShowError(retryAction: TrySignIn, showUnauthenticated: true);
        }
        
        private void HandleUserSignedIn()
        {
            // Reached both from the event and from OnStart, so it checks deactivation itself.
            if (IsDeactivated)
            {
                return;
            }

            // The skin id is read from the app info service's current instance after sign-in.
            if (ApplicationSettings.IsBrandingEnabled)
            {
                Branding.SkinId = IoCHelper.Resolve<IAppInfoService>().Instance.SkinId;
            }

            CloseScreen(Resource.Animation.FadeIn, Resource.Animation.SlideOutLeft);
        }
        
        private void BtnSignInWithEmailOnClick(object sender, EventArgs e)
        {
            TrySignIn();
        }

        private void BtnSignInWithMicrosoftOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }
            
            // No result is handled here; success arrives through UserSignedIn.
            ViewModel.SignInWithMicrosoft();
        }
        
        private void BtnSignInWithGoogleOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }
            
            ViewModel.SignInWithGoogle();
        }
        
        private void OnLogoClick(object sender, EventArgs args)
        {
            if (IsDeactivated)
            {
                return;
            }
            
            // The view model decides whether this tap opens developer settings.
            ViewModel.TryOpenDeveloperSetting();
        }

        private void OnRecoverPassClick(object sender, EventArgs args)
        {
            // Opens the recovery screen with a slide to the left; that screen closes itself with
            // the reverse slide.
            OpenScreen<PasswordRecoveryScreen>(Resource.Animation.SlideInRight, Resource.Animation.SlideOutLeft);
        }
        
        private void ViewModelOnUserSignedIn(object sender, EventArgs e)
        {
            HandleUserSignedIn();
        }
    }
}
