/*
 * Interpreter video call activity. It runs an overlay warning step that gates sending local media.
 * UpdateState runs on resume, on incoming-call state changes and when the video service connects.
 * It closes the screen if the view model says so, stops if the call has finished, and otherwise
 * connects to the room with the view model's token and room id. Once the room connects,
 * begin-video progress starts, and the warning overlay appears if there is no local audio track
 * yet. When the button is pressed or progress reaches 1, progress stops, local tracks are added
 * and the overlay is hidden.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Twilio.Video;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.UIController.Factories;
using Android.Support.V4.App;
using System.Linq;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter.Fragments;
using TORRINOR.Mobile.UIController.Managers;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using Autofac;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Uri = Android.Net.Uri;
using Android.Provider;
using Object = Java.Lang.Object;
using String = System.String;
using Environment = Android.OS.Environment;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    [Activity(Name = "com.norlaro.interpreter.InterpreterVideoCallScreen")]
    public class InterpreterVideoCallScreen : VideoCallScreen<InterpreterVideoCallProcessViewModel>
    {
        private const string WarningMessageFragmentTag = "WarningMessageFragmentTag";
        private InterpreterWarningMessageFragment _warningMessageFragment;

        public override string Tag => nameof(InterpreterVideoCallScreen);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reuses a fragment already registered under the tag, for example after the activity
            // is recreated, so the overlay is not duplicated and the click subscription reaches
            // the fragment actually shown.
            _warningMessageFragment = WarningMessageFragment();
            _warningMessageFragment.BeginVideoClick += WarningMessageFragmentOnBeginVideoClick;
        }

        private InterpreterWarningMessageFragment WarningMessageFragment()
        {
            var fragments = SupportFragmentManager.Fragments;

            // The null-conditional operator handles a null fragment list. If the first tag match
            // is not this type, "as" yields null and a new fragment is created.
            var warningMsgFragment = fragments
                    ?.Where(f => f.Tag == WarningMessageFragmentTag)
                    .Select(f => f as InterpreterWarningMessageFragment)
                    .FirstOrDefault();

            return warningMsgFragment ?? new InterpreterWarningMessageFragment();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ViewModel != null)
            {
                // The subscription lives only between OnStart and OnStop. CloseScreen also
                // detaches it, and removing a handler that is not attached has no effect.
                ViewModel.IncomingCallStateChanged += OnIncomingCallStateChanged;
            }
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

            base.OnStop();
        }

        protected override void CloseScreen()
        {
            if (ViewModel != null)
            {
                ViewModel.IncomingCallStateChanged -= OnIncomingCallStateChanged;
            }

            base.CloseScreen();
        }

        protected override ChatFragment<InterpreterVideoCallProcessViewModel> GetChildFragment(Func<ChatFragment<InterpreterVideoCallProcessViewModel>, bool> predicate = null)
        {
            var fragments = SupportFragmentManager.Fragments;

            // The predicate selects among existing chat fragments. If none match, a new,
            // unattached fragment is returned.
            var videoChatFragment = fragments
                ?.Where(f => f is InterpreterVideoChatFragment && f != null)
                .Select(f => f as InterpreterVideoChatFragment)
                .Where(f => predicate == null || predicate(f))
                .FirstOrDefault();

            return videoChatFragment ?? new InterpreterVideoChatFragment();
        }

        protected override void OnModelPropertyChanged(object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.BeginVideoProgress))
            {
                _warningMessageFragment.SetProgress(ViewModel.BeginVideoProgress);
                // Full progress takes the same path as pressing the button, so video begins on its
                // own when the countdown completes.
                if (ViewModel.BeginVideoProgress >= 1)
                {
                    WarningMessageFragmentOnBeginVideoClick();
                }
            }
        }

        protected override void OnRoomConnected()
        {
            base.OnRoomConnected();

            // Progress restarts on every room connection.
            ViewModel?.StartBeginVideoProgress();

            // The overlay is shown only while the screen is active, before a local audio track
            // exists, and when the fragment is not already added.
            if ( !IsDeactivated && LocalParticipant?.LocalAudioTrack == null && !_warningMessageFragment.IsAdded)
            {
                ShowOverlappedFragment(_warningMessageFragment, WarningMessageFragmentTag);
            }
        }

        private void UpdateState()
        {
            if ( IsDeactivated )
            {
                return;
            }

            // The order matters: a close request wins, a finished call stops further work, and
            // only then is the room connected and the UI refreshed.
            if (ViewModel.ShouldCloseIncomingCall())
            {
                CloseScreen();
                return;
            }

            if (ViewModel.IsFinishedCall)
            {
                return;
            }

            if (TwilioVideoService != null)
            {
                // Runs on every UpdateState that passes the checks above, using the view model's
                // current token and room id.
                TwilioVideoService.ConnectToRoom(ApplicationContext, ViewModel.TwilioAccessToken, ViewModel.VideoRoomId);
            }

            UpdateUIState();
        }

        private void WarningMessageFragmentOnBeginVideoClick()
        {
            ViewModel?.StopBeginVideoProgress();

            if (TwilioVideoService != null)
            {
                TwilioVideoService.AddTracks(ApplicationContext);
            }

            // Visibility is read before HideFragment, so the gestures hint appears only if the
            // overlay was actually in the fragment manager.
            var isVisible = SupportFragmentManager.FindFragmentById(_warningMessageFragment.Id) != null;

            HideFragment(_warningMessageFragment);

            if (isVisible)
            {
                ShowGesturesHintView();
            }
        }

        private void OnIncomingCallStateChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        protected override void OnTwilioServiceConnected(TwilioVideoService service)
        {
            base.OnTwilioServiceConnected(service);

            // A service that connects after the screen is deactivated does not trigger a state
            // update.
            if (IsDeactivated)
            {
                return;
            }
            
            UpdateState();
        }
    }
}
