/*
 * Keeps the interpreter informed that the call was picked up on another device, using a
 * call-connecting fragment bound to this screen's view model. InitFragments picks or creates that
 * fragment once per start cycle and hands it the view model. OnStop removes the view model from it
 * again and clears the flag, so OnRestart binds it afresh. OnStart subscribes to call-finished and
 * state-changed events, and each state change runs UpdateState. UpdateState closes the screen,
 * leaves it alone, or shows and refreshes the fragment. Back and up both go through
 * FinishCallWithConfirmation.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    /// <summary>
    /// Screen for showing connected another device process.
    /// Reason: The device user have been connected to the call from another device.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NorlaRo", NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleTop)]
    public class InterpreterConnectedOnAnotherDeviceScreen : BaseActivity<InterpreterConnectedOnAnotherDeviceViewModel>
    {
        const string CallConnectingFragmentTag = "CallConnectingFragmentTag";

        CallConnectingFragment _callConnectingFragment;

        bool _isInitialized;

        public override string Tag => nameof(InterpreterConnectedOnAnotherDeviceScreen);

        public override bool OnSupportNavigateUp()
        {
            FinishCallWithConfirmation();
            return true;
        }

        public override void OnBackPressed()
        {
            FinishCallWithConfirmation();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.InterpreterConnectedOnAnotherDeviceScreen);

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

            // Only the first fragment held by the fragment manager is checked. If it carries this
            // screen's tag it is reused, for example after a restore, and in every other case a
            // new fragment is made.
            var originFragment = SupportFragmentManager.Fragments?.FirstOrDefault();
            _callConnectingFragment = originFragment?.Tag == CallConnectingFragmentTag ? (CallConnectingFragment) originFragment : new CallConnectingFragment();


            _callConnectingFragment.ViewModel = ViewModel;
        }

        protected override void OnStart()
        {
            // A confirmation dialog still open from before the stop is closed, and the
            // confirmation is started again before the events are subscribed.
            var dialog = ViewModel.Dialogs.Find("FinishCallWithConfirmationDialogId");
            if (dialog != null)
            {
                dialog.Close();
                FinishCallWithConfirmation();
            }

            base.OnStart();

            ViewModel.CallFinished += OnCallFinished;

            ViewModel.IncomingCallStateChanged += OnIncomingCallStateChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateState();
        }

        protected override void OnStop()
        {
            ReleaseViewModel();

            if (_callConnectingFragment != null)
            {
                // The fragment loses its view model while stopped, and InitFragments sets it again
                // after the flag is cleared below.
                _callConnectingFragment.ViewModel = null;
            }

            _isInitialized = false;

            base.OnStop();
        }

        private void CloseScreen()
        {
            ReleaseViewModel();

            // DialogViewManager may be null, and only a non-null one is detached before the screen
            // closes.
            DialogViewManager?.Detach(this);
            CloseScreen(Resource.Animation.slide_from_left, Resource.Animation.slide_out_right);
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

            // The fragment is added with its tag only once, and that tag is what InitFragments
            // looks for when it finds the fragment again.
            if (!_callConnectingFragment.IsAdded)
                ShowFragment(Resource.Id.fragment_placeholder, _callConnectingFragment, CallConnectingFragmentTag);

            _callConnectingFragment?.UpdateUI();
        }

        private void FinishCallWithConfirmation()
        {
            // An unfinished call is handed to the view model's confirmation flow, which does not
            // close the screen here. An already finished call closes the screen directly.
            if (!ViewModel.IsFinishedCall)
            {
                ViewModel.FinishCallWithConfirmation();
            }
            else
            {
                CloseScreen();
            }
        }

        void ReleaseViewModel()
        {
            if (ViewModel != null)
            {
                ViewModel.CallFinished -= OnCallFinished;
                ViewModel.IncomingCallStateChanged -= OnIncomingCallStateChanged;
            }
        }

        void OnCallFinished(object sender, System.EventArgs eventArgs)
        {
            CloseScreen();
        }

        void OnIncomingCallStateChanged(object sender, System.EventArgs eventArgs)
        {
            UpdateState();
        }
    }
}
