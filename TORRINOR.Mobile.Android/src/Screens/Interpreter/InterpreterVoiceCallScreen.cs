/*
 * Screen for an interpreter's ongoing voice call, built on VoiceCallScreen, which gives the Twilio
 * service callbacks used below. It wakes and unlocks the device like the incoming-call screen, and
 * it keeps one tagged in-progress fragment, reused after a restart. OnStart loads the view model
 * and subscribes to the state-changed event and the fragment's cancel button. OnStop undoes both
 * subscriptions and clears the flag so the fragment is chosen again on restart. UpdateState runs
 * on resume, on state changes and on some Twilio events. Each time it either closes the screen,
 * does nothing for a finished call, or adds and refreshes the fragment.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using System.Linq;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter.Fragments;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Factories;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    /// <summary>
    /// Screen for interpreting process
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize, Name = "com.norlaro.interpreter.InterpreterVoiceCallScreen")]
    public class InterpreterVoiceCallScreen : VoiceCallScreen<InterpreterCallProcessViewModel>
    {
        const string CallInProgressFragmentTag = "CallInProgressFragmentTag";

        InterpreterCallInProgressFragment _callInProgressFragment;

        bool _isInitialized;

        public override string Tag => nameof(InterpreterVoiceCallScreen);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ConfigWindow();

            base.OnCreate(savedInstanceState);

            InitFragments();
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            InitFragments();
        }

        void InitFragments()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;

            // As in the other call screens, only the first fragment is checked for the tag. A
            // fragment restored by the fragment manager is reused rather than duplicated.
            var originFragment = SupportFragmentManager.Fragments?.FirstOrDefault();
            _callInProgressFragment =
                originFragment?.Tag == CallInProgressFragmentTag ? (InterpreterCallInProgressFragment) originFragment : new InterpreterCallInProgressFragment();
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
                ViewModel.Load();
                ViewModel.IncomingCallStateChanged += OnIncomingCallStateChanged;
            }

            // This subscription is made even when ViewModel is null, so _callInProgressFragment
            // must have been set by InitFragments first.
            _callInProgressFragment.CancelButtonClick += CallInProgressFragmentOnCancelButtonClick;
        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateState();
        }

        protected override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.IncomingCallStateChanged -= OnIncomingCallStateChanged;
            }

            if (_callInProgressFragment != null)
            {
                _callInProgressFragment.CancelButtonClick -= CallInProgressFragmentOnCancelButtonClick;
            }

            _isInitialized = false;

            base.OnStop();
        }

        public override void OnBackPressed()
        {
            // The fragment handles back first. A true result means it used the press, and the base
            // back handling is skipped.
            if (_callInProgressFragment.OnBackPressed())
                return;

            base.OnBackPressed();
        }

        protected override void CloseScreen()
        {
            if (ViewModel != null)
            {
                // The state-changed handler is removed before the base close, so a late event
                // cannot run UpdateState on a closing screen.
                ViewModel.IncomingCallStateChanged -= OnIncomingCallStateChanged;
            }

            base.CloseScreen();
        }

        void UpdateState()
        {
            if (IsDeactivated)
                return;

            if (ViewModel.ShouldCloseIncomingCall())
            {
                CloseScreen();
                return;
            }

            if (ViewModel.IsFinishedCall)
                return;

            // The fragment is added only once, under the tag InitFragments searches for. It is
            // refreshed on every state update.
            if (!_callInProgressFragment.IsAdded)
                ShowFragment(Resource.Id.fragment_placeholder, _callInProgressFragment, CallInProgressFragmentTag);

            _callInProgressFragment?.UpdateUI();
        }

        private void ConfigWindow()
        {
            // API 27 and above use SetShowWhenLocked and SetTurnScreenOn. API 26 sets those as
            // window flags, and below 26 the DismissKeyguard flag is also used. It runs before
            // base.OnCreate and again when the window is attached.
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

        private void CallInProgressFragmentOnCancelButtonClick()
        {
            FinishCallWithConfirmation();
        }

        void OnIncomingCallStateChanged(object sender, System.EventArgs eventArgs)
        {
            UpdateState();
        }

        protected override void OnTwilioServiceConnected(TwilioVoiceService service)
        {
            base.OnTwilioServiceConnected(service);

            // Runs after the base class has handled the new service, so the fragment reflects the
            // connected state.
            UpdateState();
        }

        protected override void TwilioVoiceServiceOnRegistered()
        {
            base.TwilioVoiceServiceOnRegistered();

            // Registration can arrive after the screen is deactivated, and the view model is told
            // the client is ready only while the screen is active.
            if (IsDeactivated)
                return;

            ViewModel.TwilioClientReady();
        }

        protected override void TwilioVoiceServiceOnCallQualityWarnings(string[] e)
        {
            base.TwilioVoiceServiceOnCallQualityWarnings(e);

            // The warnings array goes only to the base class. Here the warning just triggers a
            // full state refresh.
            UpdateState();
        }
    }
}
