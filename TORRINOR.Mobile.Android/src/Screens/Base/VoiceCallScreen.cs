/*
 * Runs a voice call screen on top of a bound Twilio voice service: it relays the service's
 * broadcast actions to the view model and closes itself when the call ends. On creation it opens a
 * service connection, starts the service and handles the launching intent. Intents that arrive
 * before the connection delivers a service are queued, then drained in OnTwilioServiceConnected.
 * Mute and speaker state flow from the service into the view model when a call is already running,
 * and from view-model property changes back into the service. CloseScreen releases the call, event
 * subscriptions, connection and queue.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using Newtonsoft.Json;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    public abstract class VoiceCallScreen<TCallProcessViewModel> : BaseAppScreen<TCallProcessViewModel>,
        ICallProcessViewModelProvider, ITwilioVoiceServiceProvider where TCallProcessViewModel : CallProcessViewModelBase
    {
        /// <summary>
        /// Holds action intents received while TwilioVoiceService is still null. They are replayed
        /// in arrival order once the service connects, and the queue is set to null by CloseScreen.
        /// </summary>
        private ConcurrentQueue<Intent> _twilioServiceIntentActions = new ConcurrentQueue<Intent>();
        private TwilioVoiceServiceConnection _twilioServiceConnection;
        /// <summary>
        /// True when a non-action intent arrived before the service was connected, so binding this
        /// activity as listener is deferred to OnTwilioServiceConnected.
        /// </summary>
        private bool _subscribeToService;

        public TwilioVoiceService TwilioVoiceService { get; private set; }


        public CallProcessViewModelBase CallProcessViewModel() => ViewModel;

        /// <summary>
        /// Reuses the current view model when one already exists, and asks the factory for a new
        /// one only when there is none.
        /// </summary>
        protected override TCallProcessViewModel GetViewModel() => ViewModel ?? ModelFactory.Create<TCallProcessViewModel>();

        public override bool OnSupportNavigateUp()
        {
            FinishCallWithConfirmation();
            return true;
        }

        public override void OnBackPressed()
        {
            FinishCallWithConfirmation();
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // The skin is applied before base.OnCreate and before the layout is inflated.
            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CurrentCallScreen);

            // The connection is opened before the service is started and before the launching
            // intent is handled. Until ServiceConnected fires, TwilioVoiceService is null, so
            // actions in that intent go to the queue.
            _twilioServiceConnection = new TwilioVoiceServiceConnection();
            _twilioServiceConnection.ServiceConnected += OnTwilioServiceConnected;
            _twilioServiceConnection.ServiceDisconnected += OnTwilioServiceDisconnected;
            _twilioServiceConnection.Open(this);
            StartService(new Intent(this, typeof(TwilioVoiceService)));
            HandleTwilioVoiceServiceIntent(Intent);

            await ImageHelper.ConfigureImageService(false);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandleTwilioVoiceServiceIntent(intent);
        }

        protected override void OnStart()
        {
            // If a finish-call confirmation dialog is still registered with the view model, it is
            // closed and the confirmation flow runs again. That flow either asks the view model
            // again or closes the screen when the call has already finished.
            var finishCallWithConfirmationDialog = ViewModel.Dialogs.Find("FinishCallWithConfirmationDialogId");
            if (finishCallWithConfirmationDialog != null)
            {
                finishCallWithConfirmationDialog.Close();
                FinishCallWithConfirmation();
            }

            base.OnStart();

            // This subscription is removed in OnStop, OnDestroy and CloseScreen. Removing a
            // handler that is not attached has no effect, so repeated removal is harmless.
            if (ViewModel != null)
                ViewModel.CallFinished += OnCallFinished;

            // Load is started without being awaited.
            ViewModel.Load();
        }

        protected override void OnStop()
        {
            if (ViewModel != null)
                ViewModel.CallFinished -= OnCallFinished;
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            if (ViewModel != null)
                ViewModel.CallFinished -= OnCallFinished;

            if (_twilioServiceConnection != null)
            {
                _twilioServiceConnection.ServiceConnected -= OnTwilioServiceConnected;
                _twilioServiceConnection.ServiceDisconnected -= OnTwilioServiceDisconnected;
                _twilioServiceConnection.Close(this);
            }

            base.OnDestroy();
        }


        /// <summary>
        /// Closing starts the exit animation before the service call is released. Handle !=
        /// IntPtr.Zero checks that the service's native peer is still alive. Nulling the connection
        /// afterwards makes OnDestroy skip a second Close.
        /// </summary>
        protected virtual void CloseScreen()
        {
            DialogViewManager?.Detach(this);

            CloseScreen(Resource.Animation.hold, Resource.Animation.slide_out_right);

            if (TwilioVoiceService != null && TwilioVoiceService.Handle != IntPtr.Zero)
            {
                TwilioVoiceService.UnbindListenerActivity();
                TwilioVoiceService.DisposeCall();
                TwilioVoiceService = null;
            }

            if (ViewModel != null)
                ViewModel.CallFinished -= OnCallFinished;

            if (_twilioServiceConnection != null)
            {
                _twilioServiceConnection.ServiceConnected -= OnTwilioServiceConnected;
                _twilioServiceConnection.ServiceDisconnected -= OnTwilioServiceDisconnected;
                _twilioServiceConnection.Close(this);
                _twilioServiceConnection = null;
            }

            if (_twilioServiceIntentActions != null)
            {
                _twilioServiceIntentActions.Clear();
                _twilioServiceIntentActions = null;
            }
        }

        /// <summary>
        /// While the call is still active the view model decides how to confirm and finish it; once
        /// IsFinishedCall is true the screen simply closes.
        /// </summary>
        protected void FinishCallWithConfirmation()
        {
            if (IsDeactivated)
                return;

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCallWithConfirmation();
            else
                CloseScreen();
        }

        /// <summary>
        /// Same branching as FinishCallWithConfirmation, but finishes at once and passes sendHandUp
        /// on to the view model.
        /// </summary>
        protected void FinishCallWithoutConfirmation(bool sendHandUp)
        {
            if (IsDeactivated)
                return;

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCall(sendHandUp);
            else
                CloseScreen();
        }

        /// <summary>
        /// Intents whose action is listed in TwilioVoiceService.Action.Actions are processed now if
        /// the service is connected, or queued otherwise. Any other intent, including a null one,
        /// binds this activity as the service listener now, or flags the binding for when the
        /// service connects.
        /// </summary>
        private void HandleTwilioVoiceServiceIntent(Intent intent)
        {
            if (intent != null && TwilioVoiceService.Action.Actions.Contains(intent.Action))
            {
                if (TwilioVoiceService != null)
                    ProcessIntentAction(intent);
                else
                    _twilioServiceIntentActions.Enqueue(intent);
            }
            else
            {
                if (TwilioVoiceService != null)
                {
                    TwilioVoiceService.BindListenerActivity(this);
                    _subscribeToService = false;
                }
                else
                {
                    _subscribeToService = true;
                }
            }
        }

        /// <summary>
        /// Dispatches on the action string, and unknown actions are ignored. Error and warning
        /// extras are JSON strings; a missing extra becomes a null argument, which the error
        /// handlers accept through e?.
        /// </summary>
        private void ProcessIntentAction(Intent intent)
        {
            if (intent != null && intent.Action != null)
            {
                if (intent.Action == "TwilioRegistered")
                    TwilioVoiceServiceOnRegistered();
                else if (intent.Action == "TwilioRegisteredWithError")
                {
                    string serializedError = intent.GetStringExtra(TwilioVoiceService.Extra.TwilioException);
                    TwilioVoiceServiceOnRegisteredWithError(serializedError is null ? null : JsonConvert.DeserializeObject<TwilioVoiceService.Error>(serializedError));
                }
                else if (intent.Action == "CallInvited")
                    TwilioVoiceServiceOnCallInvited();
                else if (intent.Action == "CallInvitedWithError")
                {
                    string serializedError = intent.GetStringExtra(TwilioVoiceService.Extra.TwilioException);
                    TwilioVoiceServiceOnCallInvitationFailed(serializedError is null ? null : JsonConvert.DeserializeObject<TwilioVoiceService.Error>(serializedError));
                }
                else if (intent.Action == "CallConnected")
                    TwilioVoiceServiceOnCallConnected();
                else if (intent.Action == "CallConnectFailed")
                {
                    string serializedError = intent.GetStringExtra(TwilioVoiceService.Extra.TwilioException);
                    TwilioVoiceServiceOnCallConnectFailed(serializedError is null ? null : JsonConvert.DeserializeObject<TwilioVoiceService.Error>(serializedError));
                }
                else if (intent.Action == "CallDisconnected")
                {
                    string serializedError = intent.GetStringExtra(TwilioVoiceService.Extra.TwilioException);
                    TwilioVoiceServiceOnCallDisconnected(serializedError is null ? null : JsonConvert.DeserializeObject<TwilioVoiceService.Error>(serializedError));
                }
                else if (intent.Action == "CallQualityWarningsChanged")
                {
                    string serializedWarnings = intent.GetStringExtra(TwilioVoiceService.Extra.CallQualityWarnings);
                    TwilioVoiceServiceOnCallQualityWarnings(serializedWarnings is null ? null : JsonConvert.DeserializeObject<string[]>(serializedWarnings));
                }
            }
        }

        protected virtual void OnCallFinished(object sender, EventArgs e)
        {
            CloseScreen();
        }

        /// <summary>
        /// Pushes speaker and mute changes from the view model to the service only while a live
        /// service is attached; all other property names are ignored here.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            if (TwilioVoiceService != null && TwilioVoiceService.Handle != IntPtr.Zero)
            {
                if (propertyChangedEventArgs.PropertyName == nameof(CallProcessViewModelBase.IsInSpeakerMode))
                {
                    TwilioVoiceService.SpeakerphoneOn = ViewModel.IsInSpeakerMode;
                }
                else if (propertyChangedEventArgs.PropertyName == nameof(CallProcessViewModelBase.IsMuted))
                {
                    TwilioVoiceService.Muted = ViewModel.IsMuted;
                }
            }
        }

        #region Twilio Service Methods

        /// <summary>
        /// If the call finished before the service connected, the screen closes instead of
        /// attaching. When the service already has a call in progress, the view model adopts the
        /// service's mute and speaker state. Otherwise the service is registered with the view
        /// model's access token and takes the view model's values. Queued intents are drained last
        /// so they see the attached service.
        /// </summary>
        protected virtual void OnTwilioServiceConnected(TwilioVoiceService service)
        {
            if (IsDeactivated)
                return;

            if (ViewModel.IsFinishedCall)
            {
                CloseScreen();
                return;
            }

            TwilioVoiceService = service;

            if (_subscribeToService)
            {
                TwilioVoiceService.BindListenerActivity(this);
                _subscribeToService = false;
            }

            if (TwilioVoiceService.CallInProgress)
            {
                ViewModel.IsMuted = TwilioVoiceService.Muted;
                ViewModel.IsInSpeakerMode = TwilioVoiceService.SpeakerphoneOn;
            }
            else
            {
                TwilioVoiceService.Register(ViewModel.TwilioAccessToken);
                TwilioVoiceService.Muted = ViewModel.IsMuted;
                TwilioVoiceService.SpeakerphoneOn = ViewModel.IsInSpeakerMode;
            }

            while (_twilioServiceIntentActions.TryDequeue(out var intent))
                ProcessIntentAction(intent);
        }

        /// <summary>
        /// Only drops the reference; queued intents stay until the next connection.
        /// </summary>
        private void OnTwilioServiceDisconnected(TwilioVoiceService service)
        {
            if (TwilioVoiceService != null)
                TwilioVoiceService = null;
        }

        /// <summary>
        /// A disconnect reports the error to the view model and then finishes the call with
        /// sendHandUp false.
        /// </summary>
        private void TwilioVoiceServiceOnCallDisconnected(TwilioVoiceService.Error e)
        {
            if (IsDeactivated)
                return;

            ViewModel.OnTwilioError(e?.ErrorCode, nameof(TwilioVoiceServiceOnCallDisconnected), e?.Message);

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCall(false);
        }

        /// <summary>
        /// Empty hook for subclasses that react to call quality warnings.
        /// </summary>
        protected virtual void TwilioVoiceServiceOnCallQualityWarnings(string[] e)
        {
        }

        /// <summary>
        /// Handled like a disconnect: the error is reported and the call finishes with sendHandUp
        /// false.
        /// </summary>
        private void TwilioVoiceServiceOnCallConnectFailed(TwilioVoiceService.Error e)
        {
            if (IsDeactivated)
                return;

            ViewModel.OnTwilioError(e?.ErrorCode, nameof(TwilioVoiceServiceOnCallConnectFailed), e?.Message);

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCall(false);
        }

        private void TwilioVoiceServiceOnCallConnected()
        {
            if (IsDeactivated)
                return;
        }

        /// <summary>
        /// An incoming invite is rejected if the view model already considers the call finished,
        /// and accepted otherwise, provided the service is still alive.
        /// </summary>
        private void TwilioVoiceServiceOnCallInvited()
        {
            if (IsDeactivated)
                return;

            if (TwilioVoiceService != null && TwilioVoiceService.Handle != IntPtr.Zero)
            {
                if (ViewModel.IsFinishedCall)
                    TwilioVoiceService.RejectCallInvite();
                else TwilioVoiceService.AcceptCallInvite();
            }
        }

        /// <summary>
        /// Unlike the connect and disconnect failures, a failed invitation finishes the call with
        /// sendHandUp true.
        /// </summary>
        private void TwilioVoiceServiceOnCallInvitationFailed(TwilioVoiceService.Error e)
        {
            if (IsDeactivated)
                return;

            ViewModel.OnTwilioError(e?.ErrorCode, nameof(TwilioVoiceServiceOnCallInvitationFailed), e?.Message);

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCall(true);
        }

        /// <summary>
        /// Registration errors are reported and finish the call with sendHandUp true, like a failed
        /// invitation.
        /// </summary>
        private void TwilioVoiceServiceOnRegisteredWithError(TwilioVoiceService.Error e)
        {
            if (IsDeactivated)
                return;

            ViewModel.OnTwilioError(e?.ErrorCode, nameof(TwilioVoiceServiceOnRegisteredWithError), e?.Message);

            if (!ViewModel.IsFinishedCall)
                ViewModel.FinishCall(true);
        }

        /// <summary>
        /// Empty hook for subclasses that react to successful registration.
        /// </summary>
        protected virtual void TwilioVoiceServiceOnRegistered()
        {

        }

        #endregion
    }
}
