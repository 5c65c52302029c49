/*
 * Runs one video room call at a time inside a bound Android service. Clients bind through
 * TwilioVideoServiceConnection, get the instance from the binder, call ConnectToRoom, then call
 * AddTracks once connected. The room library reports results through the listener callbacks. There
 * the service stores the room (which drives the static CallInProgress flag), goes foreground,
 * switches audio to call mode and forwards each event to a registered activity type as an intent.
 * DisposeCall undoes all of this on connect failure, on disconnect and on destroy. A second
 * service routes push payloads to a bound voice service or to the notification service.
 */
using System.Linq;

namespace TORRINOR.Mobile.Android.Services.Twilio
{
    [global::Android.App.ServiceAttribute(Name = "com.norlaro.interpreter.TwilioVideoService", Exported = false)]
    public class TwilioVideoService : global::Android.App.Service, LorlaRio.Room.IListener, global::Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable, global::Android.Media.AudioManager.IOnAudioFocusChangeListener
    {
        /// <summary>
        /// _roomLock guards connecting and publishing. Teardown takes the separate _finishLock, so
        /// DisposeCall never waits on ConnectToRoom or AddTracks.
        /// </summary>
        static readonly object _roomLock = new object();
        static readonly object _finishLock = new object();
        /// <summary>
        /// Static and volatile so other classes can read the call state without a service instance.
        /// Only the CurrentRoom setter writes it.
        /// </summary>
        static volatile global::System.Boolean _callInProgress;
        private LorlaRio.Room _currentRoom;
        public static global::System.Boolean CallInProgress => _callInProgress;
        public LorlaRio.Room CurrentRoom
        {
            get { return _currentRoom; }
            private set
            {
                if (ReferenceEquals(_currentRoom, value))
                    return;

                _currentRoom = value;
                // A call counts as in progress only with a room object whose native handle is
                // still live. Assigning null, as DisposeCall does, resets the flag.
                _callInProgress = _currentRoom != null && _currentRoom.Handle != global::System.IntPtr.Zero;
            }
        }
        public LorlaRio.CameraCapturer VideoCapturer { get; private set; }
        private global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoServiceBinder _binder;
        private global::System.Int32 _bindingCount;
        private global::System.Boolean _connectPending;
        private global::Android.Media.AudioManager _audioManager;
        /// <summary>
        /// Only the activity type is stored. SendActionToActivity builds a fresh intent for it on
        /// each event, and null turns forwarding off.
        /// </summary>
        private global::System.Type _listenerActivity;
        /// <summary>
        /// The three previous-state fields capture mode, speaker and mute when call audio starts,
        /// so ConfigureAudio(false) can restore them.
        /// </summary>
        private global::Android.Media.Mode _previousAudioMode;
        private global::System.Boolean _previousMicrophoneMute;
        private global::System.Boolean _previousSpeakerMode;
        /// <summary>
        /// Defaults to speaker on. The value is applied when call audio starts and on each Speaker
        /// call.
        /// </summary>
        public global::System.Boolean IsSpeakerPhoneEnabled { get; private set; } = true;

        public void BindListenerActivity(global::Android.Support.V7.App.AppCompatActivity activity)
        {
            _listenerActivity = activity.GetType();
        }

        public void UnbindListenerActivity()
        {
            _listenerActivity = null;
        }

        public override void OnCreate()
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnCreate", null);
            base.OnCreate();
            Initialization.InitialSetup(this);
            _binder = new TwilioVideoServiceBinder(this);
            // The cast yields null if the service is not an AudioManager. Every audio method
            // checks for null or a dead handle before use.
            _audioManager = GetSystemService(AudioService) as global::Android.Media.AudioManager;
        }

        [return: global::Android.Runtime.GeneratedEnumAttribute]
        public override global::Android.App.StartCommandResult OnStartCommand(global::Android.Content.Intent intent,
            [global::Android.Runtime.GeneratedEnumAttribute] global::Android.App.StartCommandFlags flags,
            global::System.Int32 startId)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnStartCommand", null);
            return base.OnStartCommand(intent, flags, startId);
        }

        public override global::Android.OS.IBinder OnBind(global::Android.Content.Intent intent)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnBind", null);
            global::System.Threading.Interlocked.Increment(ref _bindingCount);
            // Every binding gets the same binder, which exposes this service object directly.
            return _binder;
        }

        public override global::System.Boolean OnUnbind(global::Android.Content.Intent intent)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnUnbind", null);
            global::System.Threading.Interlocked.Decrement(ref _bindingCount);
            return base.OnUnbind(intent);
        }

        public override void OnDestroy()
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnDestroy", null);
            // Ends any active call and releases the audio manager before the base teardown.
            FinalizeService();
            base.OnDestroy();
        }

        public void ConnectToRoom(global::Android.Content.Context context, global::System.String accessToken, global::System.String room)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "ConnectToRoom", "room: " + room);
            lock (_roomLock)
            {
                // A null token or room name ends the request with no callback and no event.
                if (accessToken == null || room == null)
                    return;

                // Only one room at a time: a second connect while a call exists or is pending a
                // room is dropped. CurrentRoom is only set later, in OnConnected, so the pending
                // flag covers the time before the first one completes.
                if (CallInProgress || CurrentRoom != null || _connectPending)
                    return;

                // Asks for minimal network-quality reports for local and remote participants. It
                // also turns on dominant-speaker events, which reach OnDominantSpeakerChanged.
                var connectOptions = new LorlaRio.ConnectOptions.Builder(accessToken)
                    .EnableNetworkQuality(true)
                    .NetworkQualityConfiguration(new LorlaRio.NetworkQualityConfiguration(
                        LorlaRio.NetworkQualityVerbosity.NetworkQualityVerbosityMinimal,
                        LorlaRio.NetworkQualityVerbosity.NetworkQualityVerbosityMinimal))
                    .EnableDominantSpeaker(true)
                    .RoomName(room)
                    .Build();
                // Set just before Connect. OnConnected and OnConnectFailure clear it, and until
                // then further ConnectToRoom calls are dropped.
                _connectPending = true;
                // The connect finishes asynchronously, and its outcome arrives through this
                // service's listener callbacks.
                LorlaRio.Video.Connect(context, connectOptions, this);
            }
        }

        public void AddTracks(global::Android.Content.Context context)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "AddTracks", null);
            lock (_roomLock)
            {
                // Publishing needs a room stored by OnConnected with a live handle; otherwise the
                // call is ignored.
                if (!CallInProgress)
                    return;

                // Reuses the first local track the participant already holds and creates a new one
                // only when there is none. If no camera is usable, NewLocalVideoTrack throws here,
                // before anything is published.
                var videoTrack = CurrentRoom?.LocalParticipant?.LocalVideoTracks?.FirstOrDefault()?.LocalVideoTrack
                    ?? NewLocalVideoTrack(context);
                var audioTrack = CurrentRoom?.LocalParticipant?.LocalAudioTracks?.FirstOrDefault()?.LocalAudioTrack
                    ?? NewLocalAudioTrack(context);

                CurrentRoom.LocalParticipant.PublishTrack(videoTrack);
                CurrentRoom.LocalParticipant.PublishTrack(audioTrack);
            }
        }

        public void FlipCamera()
        {
            // Does nothing until NewLocalVideoTrack has created a capturer.
            VideoCapturer?.SwitchCamera();
        }

        public void Speaker(global::System.Boolean enable)
        {
            // The choice is stored even without an audio manager, so ConfigureAudio applies it
            // when call audio next starts.
            IsSpeakerPhoneEnabled = enable;
            if (_audioManager == null || _audioManager.Handle == global::System.IntPtr.Zero)
                return;

            _audioManager.SpeakerphoneOn = IsSpeakerPhoneEnabled;
        }

        public void DisposeCall()
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "DisposeCall", null);
            // Each step tolerates a missing capturer, track or room, so this also runs when no
            // call is active.
            lock (_finishLock)
            {
                // Clearing the listener first means no later event reaches the activity during or
                // after teardown.
                _listenerActivity = null;
                // Leaves foreground state and removes the call notification posted in OnConnected.
                StopForeground(true);
                ConfigureAudio(false);

                if (VideoCapturer != null)
                {
                    // Dropping the capturer makes the next NewLocalVideoTrack choose a camera
                    // afresh.
                    VideoCapturer.StopCapture();
                    VideoCapturer = null;
                }

                // For each track the order is: unpublish it from the room, detach it locally, then
                // release the native track.
                var videoTrack = CurrentRoom?.LocalParticipant?.LocalVideoTracks?.FirstOrDefault()?.LocalVideoTrack;
                if (videoTrack != null)
                {
                    CurrentRoom?.LocalParticipant?.UnpublishTrack(videoTrack);
                    DropRenderers(videoTrack);
                    videoTrack.Release();
                }

                var audioTrack = CurrentRoom?.LocalParticipant?.LocalAudioTracks?.FirstOrDefault()?.LocalAudioTrack;
                if (audioTrack != null)
                {
                    CurrentRoom?.LocalParticipant?.UnpublishTrack(audioTrack);
                    audioTrack.Enable(false);
                    audioTrack.Release();
                }

                // Disconnect or Dispose may throw. The error is only logged, and the finally block
                // still clears CurrentRoom and with it CallInProgress.
                try
                {
                    CurrentRoom?.Disconnect();
                    CurrentRoom?.Dispose();
                }
                catch (global::System.Exception e)
                {
                    global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Error(e);
                }
                finally
                {
                    CurrentRoom = null;
                }

                global::System.GC.Collect();
            }
        }

        LorlaRio.LocalAudioTrack NewLocalAudioTrack(global::Android.Content.Context context)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "NewLocalAudioTrack", null);
            // The true argument creates the track already enabled.
            return LorlaRio.LocalAudioTrack.Create(context, true);
        }

        LorlaRio.LocalVideoTrack NewLocalVideoTrack(global::Android.Content.Context context)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "NewLocalVideoTrack", null);
            // One capturer serves the whole call. The front camera is preferred, and the back
            // camera is used when the front one is missing or reported unavailable.
            if (VideoCapturer == null)
            {
                if (global::TORRINOR.Mobile.Android.Platform.Cameras.HasFrontCamera()
                    && LorlaRio.CameraCapturer.IsSourceAvailable(LorlaRio.CameraCapturer.CameraSource.FrontCamera))
                {
                    VideoCapturer = new LorlaRio.CameraCapturer(context, LorlaRio.CameraCapturer.CameraSource.FrontCamera);
                }
                else if (global::TORRINOR.Mobile.Android.Platform.Cameras.HasBackCamera()
                    && LorlaRio.CameraCapturer.IsSourceAvailable(LorlaRio.CameraCapturer.CameraSource.BackCamera))
                {
                    VideoCapturer = new LorlaRio.CameraCapturer(context, LorlaRio.CameraCapturer.CameraSource.BackCamera);
                }
                else
                {
                    // With no usable camera this exception propagates out of AddTracks to its
                    // caller.
                    throw new global::System.InvalidProgramException("Video-camera is unavailable");
                }
            }

            // A capturer with no supported formats also aborts track creation. The capturer stays
            // assigned for the next attempt.
            if (!VideoCapturer.SupportedFormats.Any())
                throw new global::System.Exception("There is no supported video-formats");

            return LorlaRio.LocalVideoTrack.Create(context, true, VideoCapturer);
        }

        void ConfigureAudio(global::System.Boolean enable)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "ConfigureAudio", null);
            if (_audioManager == null || _audioManager.Handle == global::System.IntPtr.Zero)
                return;

            if (enable)
            {
                // Saves mode, speaker and mute before changing them, so teardown can put them
                // back.
                _previousAudioMode = _audioManager.Mode;
                _previousSpeakerMode = _audioManager.SpeakerphoneOn;
                _previousMicrophoneMute = _audioManager.MicrophoneMute;
                RequestAudioFocus();
                // Communication mode with an unmuted microphone, and the speaker set from
                // IsSpeakerPhoneEnabled.
                _audioManager.Mode = global::Android.Media.Mode.InCommunication;
                _audioManager.SpeakerphoneOn = IsSpeakerPhoneEnabled;
                _audioManager.MicrophoneMute = false;
                return;
            }

            // Restoring runs under a catch, so a failure is only logged and never stops
            // DisposeCall.
            try
            {
                _audioManager.Mode = _previousAudioMode;
                _audioManager.SpeakerphoneOn = _previousSpeakerMode;
                _audioManager.MicrophoneMute = _previousMicrophoneMute;
                // From Android O the focus was requested with this service as listener, so it is
                // abandoned with the same listener. Earlier versions requested with null and
                // abandon with null.
                _audioManager.AbandonAudioFocus(global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O ? this : null);
            }
            catch (global::System.Exception e)
            {
                global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Error(e);
            }
        }

        void RequestAudioFocus()
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "RequestAudioFocus", null);
            // Android O and later use an AudioFocusRequest; older versions use the stream-based
            // request.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                var audioAttributes = new global::Android.Media.AudioAttributes.Builder()
                    .SetUsage(global::Android.Media.AudioUsageKind.VoiceCommunication)
                    .SetContentType(global::Android.Media.AudioContentType.Speech)
                    .Build();
                // Transient focus for voice speech, accepting delayed gain. Changes go to
                // OnAudioFocusChange, which only logs them.
                var focusRequest = new global::Android.Media.AudioFocusRequestClass.Builder(global::Android.Media.AudioFocus.GainTransient)
                    .SetAudioAttributes(audioAttributes)
                    .SetAcceptsDelayedFocusGain(true)
                    .SetOnAudioFocusChangeListener(this)
                    .Build();
                _audioManager.RequestAudioFocus(focusRequest);
                return;
            }

            _audioManager.RequestAudioFocus(null, global::Android.Media.Stream.VoiceCall, global::Android.Media.AudioFocus.GainTransient);
        }

        void DropRenderers(LorlaRio.VideoTrack track)
        {
            if (track == null)
                return;

            if (track.Renderers?.Any() == true)
            {
                // Removes renderers from a snapshot, so the loop does not enumerate the collection
                // it is changing.
                foreach (var renderer in track.Renderers.ToArray())
                    track.RemoveRenderer(renderer);
            }
        }

        void FinalizeService()
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "FinalizeService", null);
            // DisposeCall restores audio through the manager, so it must run before the manager is
            // disposed.
            DisposeCall();
            if (_audioManager != null && _audioManager.Handle != global::System.IntPtr.Zero)
            {
                _audioManager.Dispose();
                _audioManager = null;
            }
        }

        /// <summary>
        /// Each event reaches the activity as an intent carrying the action and at most one string
        /// extra. Without a bound activity type, nothing is sent.
        /// </summary>
        void SendActionToActivity(global::System.String action, global::System.String extraName = default(global::System.String), global::System.String extra = default(global::System.String))
        {
            if (_listenerActivity == null)
                return;

            var intent = new global::Android.Content.Intent(this, _listenerActivity);
            intent.SetAction(action);
            if (extraName != null)
                intent.PutExtra(extraName, extra);
            // NewTask is needed to start an activity from a service. SingleTop delivers the intent
            // to a running top instance instead of stacking a new one.
            intent.AddFlags(global::Android.Content.ActivityFlags.NewTask | global::Android.Content.ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        public void OnConnected(LorlaRio.Room p0)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnConnected", null);
            _connectPending = false;
            CurrentRoom = p0;
            // Goes foreground with notification id 1008 for the call's duration; DisposeCall
            // removes it.
            StartForeground(1008, global::TORRINOR.Mobile.Android.Notifications.NotificationFactory.CreateVideoCallInProgressNotification(ApplicationContext));
            SendActionToActivity(Action.RoomConnected);

            // Only the first remote participant already in the room is reported, through the same
            // path as a newly joined one.
            if (p0.RemoteParticipants != null)
            {
                var participant = p0.RemoteParticipants.FirstOrDefault();
                if (participant != null)
                {
                    global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Info("Participant is already connected");
                    OnParticipantConnected(p0, participant);
                }
            }

            // Call audio is set up last, after the activity has been told about the connection.
            ConfigureAudio(true);
        }

        public void OnConnectFailure(LorlaRio.Room p0,
            LorlaRio.TwilioException p1)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnConnectFailure", null);
            _connectPending = false;
            // The event is sent before cleanup, because DisposeCall clears the listener.
            global::System.String error = null;
            if (p1 != null)
                error = global::Newtonsoft.Json.JsonConvert.SerializeObject(new Error { ErrorCode = p1.Code, Message = p1.Message });
            SendActionToActivity(Action.RoomConnectFieled, Extra.TwilioException, error);
            DisposeCall();
        }

        public void OnDisconnected(LorlaRio.Room p0,
            LorlaRio.TwilioException p1)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnDisconnected", null);
            global::System.String error = null;
            if (p1 != null)
                error = global::Newtonsoft.Json.JsonConvert.SerializeObject(new Error { ErrorCode = p1.Code, Message = p1.Message });
            // As on connect failure, the event goes out before DisposeCall clears the listener.
            SendActionToActivity(Action.RoomDisconnected, Extra.TwilioException, error);
            DisposeCall();
        }

        public void OnParticipantConnected(LorlaRio.Room p0,
            LorlaRio.RemoteParticipant p1)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnParticipantConnected", null);
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Info(global::System.String.Format(
                "Participant {0} connected with {1} audio and {2} video tracks",
                p1?.Identity, p1?.RemoteAudioTracks?.Count, p1?.RemoteVideoTracks?.Count));
            // The identity can be null if the participant is null; the extra is still added.
            SendActionToActivity(Action.ParticipantConnected, Extra.ParticipantIdentity, p1?.Identity);
        }

        public void OnParticipantDisconnected(LorlaRio.Room p0,
            LorlaRio.RemoteParticipant p1)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnParticipantDisconnected", null);
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Info("Room " + p0?.Name + ", Participant " + p1?.Identity + " disconnected");
            SendActionToActivity(Action.ParticipantDisconnected, Extra.ParticipantIdentity, p1?.Identity);
        }

        public void OnRecordingStarted(LorlaRio.Room p0)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnRecordingStarted", null);
        }

        public void OnRecordingStopped(LorlaRio.Room p0)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnRecordingStopped", null);
        }

        /// <summary>
        /// Reconnect, reconnecting and recording callbacks only log, and the room and call state
        /// stay unchanged.
        /// </summary>
        public void OnReconnected(LorlaRio.Room p0)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnReconnected", null);
        }

        public void OnReconnecting(LorlaRio.Room p0,
            LorlaRio.TwilioException p1)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnReconnecting", null);
        }

        public void OnDominantSpeakerChanged(LorlaRio.Room room,
            LorlaRio.RemoteParticipant remoteParticipant)
        {
            SendActionToActivity(Action.DominantSpeakerChanged, Extra.ParticipantIdentity, remoteParticipant?.Identity);
        }

        /// <summary>
        /// Focus changes are only logged, and the call keeps its audio settings.
        /// </summary>
        public void OnAudioFocusChange([global::Android.Runtime.GeneratedEnumAttribute]
        global::Android.Media.AudioFocus focusChange)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoService", "OnAudioFocusChange", null);
        }

        public static class Action
        {
            public const global::System.String RoomConnected = "RoomConnected";
            public const global::System.String RoomConnectFieled = "RoomConnectFieled";
            public const global::System.String RoomDisconnected = "RoomDisconnected";
            public const global::System.String ParticipantConnected = "ParticipantConnected";
            public const global::System.String ParticipantDisconnected = "ParticipantDisconnected";
            public const global::System.String DominantSpeakerChanged = "DominantSpeakerChanged";
            /// <summary>
            /// Gathers all six action strings in one list.
            /// </summary>
            public static readonly global::System.Collections.Generic.List<global::System.String> Actions = new global::System.Collections.Generic.List<global::System.String>
            {
                RoomConnected,
                RoomConnectFieled,
                RoomDisconnected,
                ParticipantConnected,
                ParticipantDisconnected,
                DominantSpeakerChanged
            };
        }
        public static class Extra
        {
            public static global::System.String TwilioException = "TwilioException";
            public static global::System.String ParticipantIdentity = "ParticipantIdentity";
        }
        /// <summary>
        /// JSON payload sent in the TwilioException extra.
        /// </summary>
        public class Error
        {
            public global::System.Int32 ErrorCode { get; set; }
            public global::System.String Message { get; set; }
        }
    }

    /// <summary>
    /// Carries the service object to in-process clients; TwilioVideoServiceConnection unwraps it.
    /// </summary>
    internal class TwilioVideoServiceBinder : global::Android.OS.Binder
    {
        public TwilioVideoServiceBinder(global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService service)
        {
            Service = service;
        }

        public global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService Service { get; private set; }
    }

    public class TwilioVideoServiceConnection : global::Java.Lang.Object, global::Android.Content.IServiceConnection, global::Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        public event global::System.Action<global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService> ServiceConnected;
        public event global::System.Action<global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService> ServiceDisconnected;

        public void Open(global::Android.Content.Context context)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoServiceConnection", "Open", null);
            var intent = new global::Android.Content.Intent(context, typeof(TwilioVideoService));
            // AutoCreate creates the service if needed. The service object arrives later in
            // OnServiceConnected.
            context.BindService(intent, this, global::Android.Content.Bind.AutoCreate);
        }

        public void Close(global::Android.Content.Context context)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoServiceConnection", "Close", null);
            context.UnbindService(this);
        }

        public void OnServiceConnected(global::Android.Content.ComponentName name,
            global::Android.OS.IBinder service)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoServiceConnection", "OnServiceConnected", global::System.String.Format("Binder: {0}", service));
            // Other binder types are ignored, so ServiceConnected fires only for this service's
            // binder.
            if (service is TwilioVideoServiceBinder binder)
            {
                _service = binder.Service;
                ServiceConnected?.Invoke(_service);
            }
        }

        public void OnServiceDisconnected(global::Android.Content.ComponentName name)
        {
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("TwilioVideoServiceConnection", "OnServiceDisconnected", null);
            // Handlers get the last connected instance before it is cleared, or null if no
            // connection was made.
            ServiceDisconnected?.Invoke(_service);
            _service = null;
        }

        private global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService _service;
    }
}
namespace TORRINOR.Mobile.Android.Services.Twilio
{
    /// <summary>
    /// Receives push messages. Voice-call payloads, marked by a twi_account_sid key, go to the
    /// voice library through the bound voice service, and all other data goes to the notification
    /// service.
    /// </summary>
    [global::Android.App.ServiceAttribute(Name = "com.norlaro.interpreter.NorlaroFirebaseMessagingService", Exported = false)]
    [global::Android.App.IntentFilterAttribute(
        new string[] {
        "com.google.firebase.MESSAGING_EVENT"
    })]
    public class NorlaroFirebaseMessagingService : global::Firebase.Messaging.FirebaseMessagingService
    {
        private global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVoiceServiceConnection _twilioVoiceServiceConnection;
        private global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVoiceService _twilioVoiceService;
        private global::System.Collections.Generic.IDictionary<global::System.String, global::System.String> _twilioDataToHandle;

        public override void OnCreate()
        {
            base.OnCreate();
            // The voice service is bound as soon as this service exists. The connection events set
            // and clear _twilioVoiceService.
            _twilioVoiceServiceConnection = new TwilioVoiceServiceConnection();
            _twilioVoiceServiceConnection.ServiceConnected += OnTwilioVoiceServiceConnected;
            _twilioVoiceServiceConnection.ServiceDisconnected += OnTwilioVoiceServiceDisconnected;
            _twilioVoiceServiceConnection.Open(this);
        }

        public override void OnNewToken(global::System.String p0)
        {
            // Setup and branding run at each entry point because the system can start this service
            // with no activity running.
            Initialization.InitialSetup(ApplicationContext);
            global::TORRINOR.Mobile.Android.Helpers.Branding.ApplySkinIfNeeded(ApplicationContext);
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("NorlaroFirebaseMessagingService", "OnNewToken", null);
            var notificationService = global::TORRINOR.Mobile.Infrastructure.Common.IoC.IoCHelper.Resolve<global::TORRINOR.Mobile.Android.Services.Interfaces.IFirebaseNotificationService>();
            notificationService.UpdateFirebaseToken(p0);
        }

        public override void OnMessageReceived(global::Firebase.Messaging.RemoteMessage message)
        {
            Initialization.InitialSetup(ApplicationContext);
            global::TORRINOR.Mobile.Android.Helpers.Branding.ApplySkinIfNeeded(ApplicationContext);
            global::TORRINOR.Mobile.Infrastructure.Common.Log.LogHelper.Call("NorlaroFirebaseMessagingService", "OnMessageReceived", "From: " + message.From);

            // Messages with no data are only logged.
            if (message.Data.Count > 0)
            {
                if (message.Data.Keys.Any(x => x == "twi_account_sid"))
                {
                    // If the voice service is bound, the payload is handled now. Otherwise only
                    // the latest payload is kept, replacing any earlier one, until
                    // OnTwilioVoiceServiceConnected hands it over.
                    if (_twilioVoiceService != null)
                    {
                        TwilioVoice.Voice.HandleMessage(this, message.Data, _twilioVoiceService);
                        _twilioDataToHandle = null;
                    }
                    else
                    {
                        _twilioDataToHandle = message.Data;
                    }
                }
                else
                {
                    var notificationService = global::TORRINOR.Mobile.Infrastructure.Common.IoC.IoCHelper.Resolve<global::TORRINOR.Mobile.Android.Services.Interfaces.IFirebaseNotificationService>();
                    notificationService.MessageReceived(ApplicationContext, message.Data);
                }
            }
        }

        public override void OnDestroy()
        {
            if (_twilioVoiceServiceConnection != null)
            {
                // Handlers are removed before unbinding, so no connection event reaches this
                // destroyed service.
                _twilioVoiceServiceConnection.ServiceConnected -= OnTwilioVoiceServiceConnected;
                _twilioVoiceServiceConnection.ServiceDisconnected -= OnTwilioVoiceServiceDisconnected;
                _twilioVoiceServiceConnection.Close(this);
                _twilioVoiceServiceConnection = null;
            }

            base.OnDestroy();
        }

        private void OnTwilioVoiceServiceConnected(global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVoiceService service)
        {
            _twilioVoiceService = service;
            if (_twilioDataToHandle != null)
            {
                // Replays the payload that arrived before binding finished, then clears it so it
                // runs once.
                TwilioVoice.Voice.HandleMessage(this, _twilioDataToHandle, _twilioVoiceService);
                _twilioDataToHandle = null;
            }
        }

        private void OnTwilioVoiceServiceDisconnected(global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVoiceService service)
        {
            // Later voice payloads are buffered again until the service reconnects.
            if (_twilioVoiceService != null)
                _twilioVoiceService = null;
        }
    }
}
