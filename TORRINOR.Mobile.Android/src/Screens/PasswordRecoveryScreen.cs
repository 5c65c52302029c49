/*
 * Lets a user ask for a password reset by email. The submit button copies the entered address into
 * the view model and starts recovery. The PasswordReseted event, handled only between OnStart and
 * OnStop, closes the screen when ValidationHelper's check returns true. Back and Up both close it
 * with a slide-to-the-right animation.
 */
using System;

using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens
{
    [Activity(
        Theme = "@style/AppTheme.NorlaRo.Splash",
        ParentActivity = typeof(SignInScreen),
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleInstance,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation)]
    public class PasswordRecoveryScreen : BaseActivity<PasswordRecoveryViewModel>
    {
        private ViewGroup _root;
        private TextView _tvInfo;
        private EditText _etEmail;
        private MaterialButton _btnSubmit;

        public override string Tag => "PasswordRecoveryScreen";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate and before the layout is inflated, so the skin is in place
            // when the views are created.
            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UI_PasswordRecovery);

            AddToolbar(Resource.Id.toolbar);

            _root = FindViewById<ViewGroup>(Resource.Id.lyt_root);
            _tvInfo = FindViewById<TextView>(Resource.Id.tv_info);
            _etEmail = FindViewById<EditText>(Resource.Id.et_email);
            _btnSubmit = FindViewById<MaterialButton>(Resource.Id.btn_submit);

            _btnSubmit.Click += OnSubmitButtonClick;

            ApplyStyles();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Subscribed only while started; OnStop removes the handler.
            ViewModel.PasswordReseted += ViewModelOnPasswordReseted;
        }

        protected override void OnStop()
        {
            ViewModel.PasswordReseted -= ViewModelOnPasswordReseted;

            base.OnStop();
        }

        /// <summary>
        /// Up navigation closes this screen with the same animation as Back, instead of the default
        /// navigation to the parent.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            CloseScreen();

            return true;
        }

        public override void OnBackPressed()
        {
            CloseScreen();
        }

        private void ApplyStyles()
        {
            _root.SetBackgroundColor(ThemeHelper.Theme.Primary.ToAndroidColor());

            _tvInfo.SetTextColor(ThemeHelper.Theme.DarkTypeColorSecondary.ToAndroidColor());

            // A state list with one empty state set applies its single color in every button
            // state.
            _btnSubmit.SetTextColor(new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.DarkTypeColorPrimary.ToAndroidColor() }));
            _btnSubmit.BackgroundTintList = new ColorStateList(new[] { new int[0] }, new int[] { (int)ThemeHelper.Theme.Tertiary.ToAndroidColor() });
        }

        private void CloseScreen()
        {
            CloseScreen(Resource.Animation.SlideInLeft, Resource.Animation.SlideOutRight);
        }

        private void OnSubmitButtonClick(object sender, EventArgs e)
        {
            ViewModel.Email = _etEmail.Text;
            ViewModel.RecoverPassword();

            // Shows any error the view model reports right after RecoverPassword returns.
            ValidationHelper.CheckOrShowError(showUnauthenticated: true);
        }

        private void ViewModelOnPasswordReseted(object sender, EventArgs e)
        {
            // The event may arrive after the activity is no longer active; it is then ignored.
            if (IsDeactivated)
            {
                return;
            }

            // Only a true result closes the screen; any other result leaves it open.
            if (ValidationHelper.CheckOrShowError(showUnauthenticated: true) == true)
            {
                CloseScreen();
            }
        }
    }
}
