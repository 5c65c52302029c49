/*
 * Runs a TwilioVoice call inside an Android bound service. Bound clients place outgoing calls,
 * answer or refuse incoming invites, set mute and speaker, and register the device's FCM push id
 * for voice pushes. SDK callbacks for calls, invites and registration come back to the same
 * instance. Each callback forwards its event to a listener activity by starting it with an Action
 * string and an optional JSON payload under an Extra key. A connected call takes audio focus,
 * switches audio to communication mode and runs the service in the foreground, and a failure or
 * disconnect tears all of it down through DisposeCall.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Media;
using Android.Runtime;
using Android.Support.V7.App;
using TORRINOR.Mobile.Android.Notifications;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Newtonsoft.Json;

namespace TORRINOR.Mobile.Android.Services.Twilio
{
    [Service(Name = "com.norlaro.interpreter.TwilioVoiceService", Exported = false)]
    public class TwilioVoiceService : Service, TwilioVoice.Call.IListener, TwilioVoice.IMessageListener, AudioManager.IOnAudioFocusChangeListener, TwilioVoice.IRegistrationListener, TwilioVoice.IUnregistrationListener
    {
        /// <summary>
        /// Static so CallInProgress can be read without a bound instance. Only the Call setter
        /// writes it, so it tracks the current call, and volatile makes each read see the latest
        /// write from any thread.
        /// </summary>
        private static volatile bool _callInProgress;
        public static bool CallInProgress { get { return _callInProgress; } }

        /// <summary>
        /// Passes straight through to the AudioManager fetched in OnCreate, so nothing is stored
        /// per call and the value outlives a call.
        /// </summary>
        public bool SpeakerphoneOn
        {
            get { return _audioManager.SpeakerphoneOn; }
            set { _audioManager.SpeakerphoneOn = value; }
        }

        /// <summary>
        /// The flag is kept even with no live call, and OnConnected applies it to the new call, so
        /// a mute chosen before connecting takes effect once the call connects.
        /// </summary>
        public bool Muted
        {
            get { return _muted; }
            set
            {
                // An unchanged value returns early, so the SDK is only told about real changes.
                if (_muted == value)
                {
                    return;
                }

                _muted = value;

                // A zero Handle means the Java peer was disposed, so Mute is only sent to a live
                // native call.
                if (Call != null && Call.Handle != IntPtr.Zero)
                {
                    Call.Mute(_muted);
                }
            }
        }

        /// <summary>
        /// The private setter keeps _callInProgress in step: assigning null, or a call whose handle
        /// is zero, makes CallInProgress false.
        /// </summary>
        public TwilioVoice.Call Call
        {
            get => _call;
            private set
            {
                if (_call == value)
                {
                    return;
                }

                _call = value;
                _callInProgress = _call != null && _call.Handle != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Holds at most one pending incoming invite. OnCallInvite ignores new invites while this
        /// is set, and RejectCallInvite, IgnoreCallInvite, AcceptCallInvite and DisposeCall clear
        /// it.
        /// </summary>
        public TwilioVoice.CallInvite CallInvite { get; private set; }

        /// <summary>
        /// Created once in OnCreate and returned by OnBind to every binding client, which gives
        /// those clients direct access to this instance.
        /// </summary>
        private TwilioVoiceServiceBinder _binder;

        private AudioManager _audioManager;
        /// <summary>
        /// The audio mode in use before a call. SetupAudioFocus refreshes it before switching to
        /// InCommunication, and DropAudioFocus restores it.
        /// </summary>
        private Mode _lastAudioManagerMode;
        private bool _muted;
        private int _bindingCount;
        private TwilioVoice.Call _call;
        /// <summary>
        /// The token last confirmed by OnRegistered. Register skips a repeat of this token,
        /// Unregister needs it, and OnUnregistered clears it.
        /// </summary>
        private string _registeredAccessToken;
        /// <summary>
        /// Stores an activity type rather than an instance, so events start that activity class
        /// through an intent. Null silences every event.
        /// </summary>
        private Type _listenerActivity;
        
        /// <summary>
        /// Intent action strings that the listener activity receives. Actions gathers all eight
        /// into one list.
        /// </summary>
        public static class Action
        {
            public const string TwilioRegistered = "TwilioRegistered";
            public const string TwilioRegisteredWithError = "TwilioRegisteredWithError";
            public const string CallInvited = "CallInvited";
            public const string CallInvitedWithError = "CallInvitedWithError";
            public const string CallConnected = "CallConnected";
            public const string CallConnectFailed = "CallConnectFailed";
            public const string CallDisconnected = "CallDisconnected";
            public const string CallQualityWarningsChanged = "CallQualityWarningsChanged";
            public static readonly List<string> Actions = new List<string>
            {
                TwilioRegistered,
                TwilioRegisteredWithError,
                CallInvited,
                CallInvitedWithError,
                CallConnected,
                CallConnectFailed,
                CallDisconnected,
                CallQualityWarningsChanged
            };
        }
        
        /// <summary>
        /// Intent extra keys. TwilioException carries a serialized Error, and CallQualityWarnings
        /// carries a JSON array of warning texts.
        /// </summary>
        public static class Extra
        {
            public static string TwilioException = "TwilioException";
            public static string CallQualityWarnings = "CallQualityWarnings";
        }
        
        /// <summary>
        /// Payload serialized with Json.NET into the TwilioException extra, for example
        /// {"ErrorCode":0,"Message":"Canceled call invitation."} for a cancelled invite that has no
        /// exception.
        /// </summary>
        public class Error
        {
            public int ErrorCode { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Only the type is kept, so no reference to the activity instance is held here.
        /// </summary>
        public void BindListenerActivity(AppCompatActivity activity)
        {
            _listenerActivity = activity.GetType();
        }

        public void UnbindListenerActivity()
        {
            _listenerActivity = null;
        }

        /// <summary>
        /// Runs before any binding. The AudioManager and its current mode are captured here so that
        /// SpeakerphoneOn, SetupAudioFocus and DropAudioFocus have something to act on.
        /// </summary>
        public override void OnCreate()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnCreate));

            base.OnCreate();
            
            Initialization.InitialSetup(this);
            _binder = new TwilioVoiceServiceBinder(this);

            _audioManager = GetSystemService(Context.AudioService) as AudioManager;
            _lastAudioManagerMode = _audioManager.Mode;
        }

        /// <summary>
        /// Only logs. A service started by intent behaves as the base class does.
        /// </summary>
        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnStartCommand));

            return base.OnStartCommand(intent, flags, startId);
        }

        /// <summary>
        /// Every client gets the same binder, which exposes this service instance.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnBind));

            var result = Interlocked.Increment(ref _bindingCount);

            return _binder;
        }

        public override bool OnUnbind(Intent intent)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnUnbind));

            var result = Interlocked.Decrement(ref _bindingCount);

            return base.OnUnbind(intent);
        }

        /// <summary>
        /// Tears down the call, the invite, the push registration and the AudioManager through
        /// FinalizeService before the base class finishes.
        /// </summary>
        public override void OnDestroy()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnDestroy));

            FinalizeService();

            base.OnDestroy();
        }

        /// <summary>
        /// Returns without acting when there is no token or when a Call object already exists, even
        /// one that has not connected yet. callId is sent as a connect parameter; for example, 42
        /// becomes {"callId":"42"}.
        /// </summary>
        public void MakeCall(string accessToken, int callId)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(MakeCall), $"callId: {callId}");

            if (accessToken == null || Call != null)
            {
                return;
            }

            var parameters = new Dictionary<string, string>() { { "callId", callId.ToString()} };
            var connectOptions = new TwilioVoice.ConnectOptions.Builder(accessToken)
                .Params(parameters)
                .Build();
            // The call is stored at once, so a second MakeCall made before the outcome arrives is
            // ignored. OnConnected or OnConnectFailure reports the result later.
            Call = TwilioVoice.Voice.Connect(this, connectOptions, this);
        }
        
        /// <summary>
        /// Registration is asynchronous, and only OnRegistered records the token, so two calls made
        /// before the callback both send requests. With no push id from IAppInfoService nothing is
        /// sent, and the activity gets no event.
        /// </summary>
        public void Register(string accessToken)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(Register));

            if (accessToken == null || accessToken == _registeredAccessToken)
            {
                return;
            }

            var pushId = IoCHelper.Resolve<IAppInfoService>()?.Instance?.PushNotificationId;
            if (pushId != null)
            {
                TwilioVoice.Voice.Register(accessToken, TwilioVoice.Voice.RegistrationChannel.Fcm, pushId, this);
            }
        }

        /// <summary>
        /// Uses the token remembered by OnRegistered, not a new one. A null token, meaning never
        /// registered or already unregistered, returns at once.
        /// </summary>
        public void Unregister()
        {
            if (_registeredAccessToken == null)
            {
                return;
            }

            var pushId = IoCHelper.Resolve<IAppInfoService>()?.Instance?.PushNotificationId;
            if (pushId != null)
            {
                TwilioVoice.Voice.Unregister(_registeredAccessToken, TwilioVoice.Voice.RegistrationChannel.Fcm, pushId, this);
            }
        }

        /// <summary>
        /// Declines the pending invite on the SDK side, if there is one, and then forgets it. With
        /// no invite it only clears a property that is already null.
        /// </summary>
        public void RejectCallInvite()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(RejectCallInvite));
            
            CallInvite?.Reject(ApplicationContext);
            CallInvite = null;
        }

        /// <summary>
        /// Drops the invite locally without telling the SDK, so no rejection is sent.
        /// </summary>
        public void IgnoreCallInvite()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(IgnoreCallInvite));

            CallInvite = null;
        }

        public void AcceptCallInvite()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(AcceptCallInvite));

            // Accepting with no pending invite sets Call to null. A call still in place is ended
            // before the invite is accepted.
            if (CallInvite != null && Call != null && Call.Handle != IntPtr.Zero)
            {
                Call.Disconnect();
                Call.Dispose();
            }
            // The new call is held before it connects. Audio focus and the foreground state start
            // only in OnConnected.
            Call = CallInvite?.Accept(ApplicationContext, this);
            CallInvite = null;
        }

        /// <summary>
        /// Full teardown shared by OnConnectFailure, OnDisconnected and OnDestroy. Clearing the
        /// listener first means no activity is started by any event until BindListenerActivity runs
        /// again.
        /// </summary>
        public void DisposeCall()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(DisposeCall));

            _listenerActivity = null;
            // Passing true also removes the in-call notification posted in OnConnected.
            StopForeground(true);
            DropAudioFocus();
            // Push registration is dropped at every teardown, so Register must run again before
            // further invites can arrive.
            Unregister();
            
            if (Call != null && Call.Handle != IntPtr.Zero)
            {
                Call.Disconnect();
                Call.Dispose();
            }
            // Set even when the handle was already zero, so CallInProgress becomes false.
            Call = null;
            
            // A still-pending invite is rejected on the SDK side before it is disposed.
            if (CallInvite != null && CallInvite.Handle != IntPtr.Zero)
            {
                CallInvite.Reject(ApplicationContext);
                CallInvite.Dispose();
            }
            CallInvite = null;

            GC.Collect();
        }
        
        /// <summary>
        /// Called from OnDestroy. DisposeCall has already dropped focus. After the AudioManager is
        /// disposed and nulled, SetupAudioFocus and DropAudioFocus return early.
        /// </summary>
        private void FinalizeService()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(FinalizeService));

            DisposeCall();
            
            if (_audioManager != null && _audioManager.Handle != IntPtr.Zero)
            {
                DropAudioFocus();
                _audioManager.Dispose();
                _audioManager = null;
            }
        }

        /// <summary>
        /// Saves the current mode and then asks for transient focus with this service as the
        /// listener. API 26 and later use an AudioFocusRequest with voice-communication attributes,
        /// and older versions use the stream-based request on the voice-call stream.
        /// </summary>
        private void SetupAudioFocus()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(SetupAudioFocus));

            if (_audioManager == null || _audioManager.Handle == IntPtr.Zero)
            {
                return;
            }

            _lastAudioManagerMode = _audioManager.Mode;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var playbackAttributes = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.VoiceCommunication)
                    .SetContentType(AudioContentType.Speech)
                    .Build();

                var focusRequest = new AudioFocusRequestClass.Builder(AudioFocus.GainTransient)
                    .SetAudioAttributes(playbackAttributes)
                    .SetAcceptsDelayedFocusGain(true)
                    .SetOnAudioFocusChangeListener(this)
                    .Build();

                _audioManager.RequestAudioFocus(focusRequest);
            }
            else
            {
                _audioManager.RequestAudioFocus(this, Stream.VoiceCall, AudioFocus.GainTransient);
            }

            // A failure to change the mode is logged and does not undo the focus request.
            try
            {
                _audioManager.Mode = Mode.InCommunication;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Restores the mode saved by SetupAudioFocus, or the mode read in OnCreate if no call ever
        /// connected. During OnDestroy it runs twice, once through DisposeCall and once in
        /// FinalizeService.
        /// </summary>
        private void DropAudioFocus()
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(DropAudioFocus));

            if (_audioManager == null || _audioManager.Handle == IntPtr.Zero)
            {
                return;
            }

            try
            {
                _audioManager.Mode = _lastAudioManagerMode;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }

            // Both the stream-based request and the AudioFocusRequest carry this listener, which
            // names the focus to abandon.
            _audioManager.AbandonAudioFocus(this);
        }

        /// <summary>
        /// Delivers events by launching the activity type. NewTask is needed because the context is
        /// a service, and SingleTop hands the intent to a running top instance through OnNewIntent
        /// instead of creating a new copy. A null extraName adds no extra, while a set extraName
        /// with a null extra puts the key with a null value.
        /// </summary>
        private void SendActionToActivity(string action, string extraName = null, string extra = null)
        {
            if (_listenerActivity == null)
            {
                return;
            }
            
            var intent = new Intent(this, _listenerActivity);
            intent.SetAction(action);
            
            if (extraName != null)
            {
                intent.PutExtra(extraName, extra);
            }
            
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        #region Call.IListener

        /// <summary>
        /// Sends CallConnectFailed with the exception as Error JSON, with a null extra when p1 is
        /// null, and then tears everything down.
        /// </summary>
        public void OnConnectFailure(TwilioVoice.Call p0, TwilioVoice.CallException p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnConnectFailure));

            // A callback for a call that is no longer the current one is ignored.
            if (Call != null && p0 != null && !p0.Equals(Call))
            {
                return;
            }

            string error = null;
            if (p1 != null)
            {
                error = JsonConvert.SerializeObject(new Error
                {
                    ErrorCode = p1.ErrorCode,
                    Message = p1.Message
                });
            }

            // Sent before DisposeCall, which clears _listenerActivity.
            SendActionToActivity(Action.CallConnectFailed, Extra.TwilioException, error);

            DisposeCall();
        }

        /// <summary>
        /// Audio is prepared before the call is stored and Muted is applied. The service then moves
        /// to the foreground with notification id 1008, which StopForeground(true) in DisposeCall
        /// removes.
        /// </summary>
        public void OnConnected(TwilioVoice.Call p0)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnConnected));

            SetupAudioFocus();
            Call = p0;
            Call.Mute(Muted);

            StartForeground(1008, NotificationFactory.CreateVoiceCallInProgressNotification(ApplicationContext));

            SendActionToActivity(Action.CallConnected);
        }

        /// <summary>
        /// Only logs. The call stays current and the activity is not told.
        /// </summary>
        public void OnReconnected(TwilioVoice.Call p0)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnReconnected));
        }

        /// <summary>
        /// Only logs. The call is kept during reconnection, and the activity gets no event.
        /// </summary>
        public void OnReconnecting(TwilioVoice.Call p0, TwilioVoice.CallException p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnReconnecting));
        }

        /// <summary>
        /// Uses the same stale-call check as OnConnectFailure. The activity receives
        /// CallDisconnected with any exception as Error JSON, and full teardown follows.
        /// </summary>
        public void OnDisconnected(TwilioVoice.Call p0, TwilioVoice.CallException p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnDisconnected));

            if (Call != null && p0 != null && !p0.Equals(Call))
            {
                return;
            }

            string error = null;
            if (p1 != null)
            {
                error = JsonConvert.SerializeObject(new Error
                {
                    ErrorCode = p1.ErrorCode,
                    Message = p1.Message
                });
            }

            // As in OnConnectFailure, sent before DisposeCall clears the listener.
            SendActionToActivity(Action.CallDisconnected, Extra.TwilioException, error);

            DisposeCall();
        }

        /// <summary>
        /// Only logs. The activity gets no ringing event.
        /// </summary>
        public void OnRinging(TwilioVoice.Call p0)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnRinging));
        }

        /// <summary>
        /// Forwards the current warning set as a JSON array of each warning's ToString text; for
        /// example, two warnings become a two-string array. A null set sends the key with a null
        /// value.
        /// </summary>
        public void OnCallQualityWarningsChanged(TwilioVoice.Call call, ICollection<TwilioVoice.Call.CallQualityWarning> currentWarnings, ICollection<TwilioVoice.Call.CallQualityWarning> previousWarnings)
        {
            string warnings = null;
            if (currentWarnings != null)
            {
                warnings = JsonConvert.SerializeObject(currentWarnings.Select(x => x.ToString()));
            }

            SendActionToActivity(Action.CallQualityWarningsChanged, Extra.CallQualityWarnings, warnings);
        }

        #endregion

        #region IMessageListener

        /// <summary>
        /// Keeps only the first invite. A second invite while one is pending, or any invite during
        /// a connected call, is logged and dropped without being rejected. A call that is still
        /// connecting does not block an invite, so AcceptCallInvite may later end that call.
        /// </summary>
        public void OnCallInvite(TwilioVoice.CallInvite p0)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnCallInvite));

            if (CallInvite != null)
            {
                LogHelper.Info($"Already a pending call invite. Ignoring incoming call invite from {p0.From}");
                return;
            }

            if (Call != null && Call.GetState() == TwilioVoice.Call.State.Connected)
            {
                LogHelper.Info($"Already an active call. Ignoring incoming call invite from {p0.From}");
                return;
            }

            CallInvite = p0;

            SendActionToActivity(Action.CallInvited);
        }

        /// <summary>
        /// Ignored while any Call object exists. Otherwise the activity gets CallInvitedWithError,
        /// and a missing exception falls back to code 0 and a fixed message.
        /// </summary>
        public void OnCancelledCallInvite(TwilioVoice.CancelledCallInvite p0, TwilioVoice.CallException p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnCancelledCallInvite));

            if (Call != null)
            {
                return;
            }

            string error = null;
            if (p0 != null)
            {
                var exception = new Error
                {
                    ErrorCode = p1?.ErrorCode ?? 0,
                    Message = p1?.Message ?? "Canceled call invitation."
                };
                error = JsonConvert.SerializeObject(exception);
            }

            SendActionToActivity(Action.CallInvitedWithError, Extra.TwilioException, error);
        }

        #endregion

        #region IRegistrationListener

        /// <summary>
        /// _registeredAccessToken is left unchanged, and the error goes to the activity as Error
        /// JSON under TwilioException.
        /// </summary>
        public void OnError(TwilioVoice.RegistrationException p0, string p1, string p2)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnError));

            LogHelper.Info($"An error occurred while registering: {p0.Message}");

            string error = null;
            if (p0 != null)
            {
                error = JsonConvert.SerializeObject(new Error
                {
                    ErrorCode = p0.ErrorCode,
                    Message = p0.Message
                });
            }

            SendActionToActivity(Action.TwilioRegisteredWithError, Extra.TwilioException, error);
        }

        /// <summary>
        /// Records the access token the SDK confirms (p0). This enables the repeat check in
        /// Register and lets Unregister work.
        /// </summary>
        public void OnRegistered(string p0, string p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnRegistered));

            LogHelper.Info("Successfully registered for FCM push notifications");

            _registeredAccessToken = p0;

            SendActionToActivity(Action.TwilioRegistered);
        }

        #endregion

        #region IUnregistrationListener

        /// <summary>
        /// Clearing the token lets the next Register go through and makes Unregister return early.
        /// The activity is not told.
        /// </summary>
        public void OnUnregistered(string p0, string p1)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnUnregistered));

            LogHelper.Info("Successfully unregistered for FCM push notifications");

            _registeredAccessToken = null;
        }

        #endregion

        #region IOnAudioFocusChangeListener

        /// <summary>
        /// Focus changes are only logged, and the call keeps its audio setup whether focus is lost
        /// or gained.
        /// </summary>
        public void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
        {
            LogHelper.Call(nameof(TwilioVoiceService), nameof(OnAudioFocusChange));
        }

        #endregion
    }
}
