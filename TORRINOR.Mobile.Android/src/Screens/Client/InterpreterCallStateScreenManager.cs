/*
 * Watches the interpreter call state while a screen is attached and opens the matching call
 * screen: incoming call, a voice or video call on this device, or a call taken on another device.
 * Attach subscribes and checks the current state at once; Detach and Dispose unsubscribe. Nothing
 * opens unless the user is authenticated and has internet access. Before opening any screen the
 * manager unsubscribes, so one state change opens at most one screen, and a later Attach is needed
 * to watch again.
 */
using System;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Client;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Screens.Client
{
    public class InterpreterCallStateScreenManager : IAppCallStateScreenManager
    {
        [Weak]
        private BaseActivity _screen;

        [Weak]
        private IInterpreterCallStateManager _interpreterCallStateManager;
        private IUserService _userService;

        public InterpreterCallStateScreenManager(IInterpreterCallStateManager interpreterCallStateManager, IUserService userService)
        {
            _interpreterCallStateManager = interpreterCallStateManager;
            _userService = userService;
        }

        /// <summary>
        /// Subscribes and then checks the state right away, so a call already incoming when the
        /// screen appears is handled without waiting for an event. Attaching twice without Detach
        /// subscribes twice, and each event then runs the check twice.
        /// </summary>
        public void Attach(BaseActivity screen)
        {
            _screen = screen;

            if (_interpreterCallStateManager != null)
            {
                _interpreterCallStateManager.CallerStateChanged += OnCallerStateChanged;
            }

            ChangeUIStateIfNeeded();
        }

        /// <summary>
        /// Ignores its argument and clears whichever screen is attached.
        /// </summary>
        public void Detach(BaseActivity screen)
        {
            if (_interpreterCallStateManager != null)
            {
                _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
            }

            _screen = null;
        }

        /// <summary>
        /// Also drops the state manager, so a later Attach neither subscribes nor opens anything,
        /// because ChangeUIStateIfNeeded returns early without it.
        /// </summary>
        public void Dispose()
        {
            if (_interpreterCallStateManager != null)
            {
                _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
                _interpreterCallStateManager = null;
            }

            _screen = null;
        }

        private void ChangeUIStateIfNeeded()
        {
            if (_screen == null)
            {
                return;
            }

            if (_interpreterCallStateManager == null)
            {
                return;
            }

            // When signed out or offline nothing opens, but the subscription stays, so a later
            // state event checks again.
            var canOpenScreen = _userService.IsAuthenticated && Connectivity.NetworkAccess == NetworkAccess.Internet;

            if (!canOpenScreen)
            {
                return;
            }

            var interpreterCallerState = _interpreterCallStateManager.State;

            switch (interpreterCallerState)
            {
                case InterpreterCallerStateEnum.Incoming:
                    // Unsubscribes before opening, so further state changes cannot open a second
                    // screen from this one.
                    _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
                    _screen?.OpenScreen<IncomingCallScreen>(intent =>
                    {
                        intent.SetAction("IncomingCallAction");
                        // SingleTop delivers the intent to an incoming-call screen already on top
                        // instead of creating a second one.
                        intent.AddFlags(global::Android.Content.ActivityFlags.NewTask | global::Android.Content.ActivityFlags.SingleTop);
                    }, Android.Resource.Animation.FadeIn, Android.Resource.Animation.abc_fade_out);
                    break;
                case InterpreterCallerStateEnum.Calling:
                case InterpreterCallerStateEnum.InProgress:
                    // Calling with IsCurrentDeviceCall true and IsVideo false opens the voice
                    // screen; IsCurrentDeviceCall false opens the another-device screen whatever
                    // IsVideo is.
                    if (_interpreterCallStateManager.CallInfo.IsCurrentDeviceCall)
                    {
                        if (!_interpreterCallStateManager.CallInfo.IsVideo)
                        {
                            _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
                            _screen?.OpenScreen<InterpreterVoiceCallScreen>(Android.Resource.Animation.abc_fade_in, Android.Resource.Animation.abc_fade_out);
                        }
                        else
                        {
                            _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
                            _screen?.OpenScreen<InterpreterVideoCallScreen>(Android.Resource.Animation.abc_fade_in, Android.Resource.Animation.abc_fade_out);
                        }
                    }
                    else
                    {
                        _interpreterCallStateManager.CallerStateChanged -= OnCallerStateChanged;
                        _screen?.OpenScreen<InterpreterConnectedOnAnotherDeviceScreen>(Android.Resource.Animation.FadeIn, Android.Resource.Animation.abc_fade_out);
                    }
                    // Any other state opens nothing and keeps the subscription.
                    break;
            }
        }
        
        /// <summary>
        /// Every event rechecks the full current state instead of using the event arguments.
        /// </summary>
        private void OnCallerStateChanged(object sender, EventArgs e)
        {
            ChangeUIStateIfNeeded();
        }
    }
}
