/*
 * Incoming-call screen for the interpreter. It wakes and unlocks the device, shows the caller's
 * details, avatar and a progress bar, and lets the user accept or cancel. The window is configured
 * before base.OnCreate and again when attached. The CallFinished subscription made in OnStart is
 * dropped by ReleaseViewModel, which runs on stop and on every close and also stops the progress
 * that UpdateState starts. Accepting happens either straight from the click handler or later from
 * the permission result for request code 1. Each path checks IsDestroyed and closes the screen
 * when it is set.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    /// <summary>
    /// Screen for incoming call for interpreter
    /// </summary>
    [Activity(Name = "com.norlaro.interpreter.IncomingCallScreen")]
    public class IncomingCallScreen : BaseActivity<InterpreterIncomingCallViewModel>
    {
        public const string IncomingCallAction = "IncomingCallAction";

        private TextView _tvTitle;
        private ProgressBar _pbProgress;
        private ImageView _ivCaller;
        private FrameLayout _btnCaller;
        private ImageView _ivCallType;
        private TextView _lblInterlocutorName;
        private TextView _lblCompanyName;
        private ImageView _ivCompanyIcon;
        private TextView _lblLanguages;
        private TextView _lblServiceType;
        private View _btnAcceptCall;
        private RatingView _vRating;

        public override string Tag => nameof(IncomingCallScreen);

        public override bool OnSupportNavigateUp()
        {
            // When the model is already destroyed the screen closes itself. Otherwise the call is
            // cancelled through the model and the screen stays open here.
            if (ViewModel.IsDestroyed)
            {
                CloseScreen();
                return true;
            }

            ViewModel.CancelCall();

            return true;
        }

        public override void OnBackPressed()
        {
            if (ViewModel.IsDestroyed)
            {
                CloseScreen();
                return;
            }

            ViewModel.CancelCall();
        }

        protected override InterpreterIncomingCallViewModel GetViewModel()
        {
            return ModelFactory.Create<InterpreterIncomingCallViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate so the lock-screen and screen-on settings are in place
            // when the window is first shown.
            ConfigWindow();

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.IncomingCallScreen);

            AddToolbar(Resource.Id.toolbar, Resource.Color.callScreenBackgroundColor, 0);

            _tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            _lblLanguages = FindViewById<TextView>(Resource.Id.lblLanguages);
            _lblServiceType = FindViewById<TextView>(Resource.Id.lblServiceType);
            _ivCaller = FindViewById<ImageView>(Resource.Id.ivCaller);
            _btnCaller = FindViewById<FrameLayout>(Resource.Id.btnCaller);
            _pbProgress = FindViewById<ProgressBar>(Resource.Id.pbProgress);
            _lblCompanyName = FindViewById<TextView>(Resource.Id.lblCompanyName);
            _ivCompanyIcon = FindViewById<ImageView>(Resource.Id.ivCompanyIcon);
            _lblInterlocutorName = FindViewById<TextView>(Resource.Id.lblInterlocutorName);
            _vRating = FindViewById<RatingView>(Resource.Id.vRating);
            _ivCallType = FindViewById<ImageView>(Resource.Id.ivCallType);
            _btnAcceptCall = FindViewById(Resource.Id.btnAcceptCall);

            // The caller image and the accept button share one handler, so tapping either accepts
            // the call.
            _btnCaller.Click += OnAcceptCallClick;
            _btnAcceptCall.Click += OnAcceptCallClick;
        }

        public override void OnAttachedToWindow()
        {
            ConfigWindow();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ViewModel != null)
            {
                ViewModel.CallFinished += ViewModelOnCallFinished;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateState();
        }

        protected override void OnStop()
        {
            // Each stop unsubscribes from CallFinished and stops progress, matching the
            // subscription in OnStart. A stopped screen is therefore not closed by a finishing
            // call until it starts again.
            ReleaseViewModel();

            base.OnStop();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            if (ViewModel == null)
                return;

            // Only request code 1 leads to accepting the call, and only when
            // PermissionCheckManager reports the result as granted. Every other code goes to the
            // base class.
            if (requestCode == 1)
            {
                if (PermissionCheckManager.OnRequestPermissionsResult(requestCode, permissions, grantResults))
                {
                    ViewModel.AcceptCall();
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        void UpdateState()
        {
            if (IsDeactivated)
                return;

            UpdateUI();

            // Progress is started on every resume, after the UI is filled in and before the close
            // check. If the screen then closes, CloseScreen stops it again through
            // ReleaseViewModel.
            ViewModel.StartProgress();

            // 256 is passed as the size of the avatar image. The URL may be null and is passed on
            // as such.
            var uri = ViewModel.InterlocutorImageUrl(256)?.ToString();
            LoadAvatar(uri);

            if (ViewModel.ShouldCloseIncomingCall())
            {
                CloseScreen();
                return;
            }

            // A finished call that did not need closing is left on screen without showing an error
            // check.
            if (ViewModel.IsFinishedCall)
                return;

            ValidationHelper.CheckOrShowError(null, null, false);
        }

        /// <summary>
        /// async void means the caller does not wait for the image. UpdateState goes on while the
        /// avatar loads in the background.
        /// </summary>
        private async void LoadAvatar(string url)
        {
            await ImageHelper.ApplyCircularBitmap(_ivCaller, url, false);
        }

        void UpdateUI()
        {
            _tvTitle.Text = ViewModel.MasterCompany;
            _lblServiceType.Text = ViewModel.ServiceTypeFormated;
            _lblLanguages.Text = ViewModel.LanguagesFormated;
            _ivCallType.SetImageResource(ViewModel.IsVideo ? Resource.Drawable.ic_video : Resource.Drawable.ic_phone);
            // Invisible, not Gone, so the stars keep their layout space when there is no rating. A
            // rating of zero or below hides them, and any positive value shows them.
            _vRating.Visibility = ViewModel.InterlocutorRating <= 0 ? ViewStates.Invisible : ViewStates.Visible;
            _vRating.Rating = ViewModel.InterlocutorRating;
            _lblInterlocutorName.Text = ViewModel.InterlocutorFullName;
            // The company icon is hidden when the company name is null, empty or only whitespace,
            // although the label is still set to that value.
            _ivCompanyIcon.Visibility = string.IsNullOrWhiteSpace(ViewModel.InterlocutorCompany) ? ViewStates.Invisible : ViewStates.Visible;
            _lblCompanyName.Text = ViewModel.InterlocutorCompany;
            _btnAcceptCall.SetBackgroundResource(ViewModel.IsVideo ? Resource.Drawable.backgound_accept_video : Resource.Drawable.backgound_accept_phone);
        }

        private void ConfigWindow()
        {
            // API 27 and above use the activity methods SetShowWhenLocked and SetTurnScreenOn and
            // keep only two window flags. API 26 uses window flags for these. Both ask the
            // keyguard service to dismiss the lock screen. Below 26 the DismissKeyguard window
            // flag is used instead.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.OMr1)
            {
                SetShowWhenLocked(true);
                SetTurnScreenOn(true);
                var keyguardManager = (KeyguardManager)GetSystemService(KeyguardService);
                keyguardManager.RequestDismissKeyguard(this, null);
                Window?.AddFlags(WindowManagerFlags.AllowLockWhileScreenOn | WindowManagerFlags.KeepScreenOn);
            }
            else if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.O)
            {
                var keyguardManager = (KeyguardManager)GetSystemService(KeyguardService);
                keyguardManager.RequestDismissKeyguard(this, null);
                Window?.AddFlags(WindowManagerFlags.AllowLockWhileScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                Window?.AddFlags(WindowManagerFlags.AllowLockWhileScreenOn | WindowManagerFlags.DismissKeyguard | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.KeepScreenOn);
            }
        }

        private void CloseScreen()
        {
            // Releasing first makes sure no CallFinished event can reach a screen that is already
            // closing. Removing a handler that is not attached has no effect in C#, so calling
            // this again after OnStop is harmless.
            ReleaseViewModel();

            CloseScreen(Resource.Animation.slide_from_left, Resource.Animation.slide_out_right);
        }

        void ReleaseViewModel()
        {
            if (ViewModel != null)
            {
                ViewModel.StopProgress();
                ViewModel.CallFinished -= ViewModelOnCallFinished;
            }
        }

        protected override void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.Progress))
            {
                // Progress is scaled by the bar's maximum and rounded up. With Max 100, a Progress
                // of 0.42 gives 42, and 0.421 gives 43.
                _pbProgress.Progress = (int)Math.Ceiling(ViewModel.Progress * _pbProgress.Max);
            }
        }

        private async void OnAcceptCallClick(object sender, EventArgs e)
        {
            if (ViewModel.IsDestroyed)
            {
                CloseScreen();
                return;
            }

            var rootView = FindViewById(global::Android.Resource.Id.Content);
            // Play services are checked only when the content root view is found. A failed check
            // ends the click without accepting.
            if (rootView != null && !PermissionCheckManager.CheckPlayServices(this))
                return;

            // Only when this returns true is the call accepted here. Otherwise acceptance can
            // still happen in OnRequestPermissionsResult.
            if (PermissionCheckManager.RequestCallPermissionsIfNeeded(ApplicationContext, this))
            {
                await ViewModel.AcceptCall();

                // Accepting can leave the model destroyed, and in that case the screen closes
                // instead of showing errors.
                if (ViewModel.IsDestroyed)
                {
                    CloseScreen();
                    return;
                }

                ValidationHelper.CheckOrShowError(null, null, false);
            }
        }

        void ViewModelOnCallFinished(object sender, EventArgs e)
        {
            CloseScreen();
        }
    }
}
