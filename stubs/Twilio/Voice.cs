// Stand-in for the Twilio Voice SDK classes that the voice binding (TwilioVoice) names but does not hold:
// Voice, CallInvite, CancelledCallInvite, ConnectOptions and the exceptions. A plain calling
// service with no media: connect and accept report connected through the call listener,
// disconnect reports disconnected, registration reports registered. Listener calls are posted to
// the UI thread, as the SDK delivers them there. Compiled into the TwilioVoice assembly.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Xamarin.Essentials;

namespace TwilioVoice
{
    public static class Voice
    {
        public enum RegistrationChannel
        {
            Fcm,
        }

        /// <summary>
        /// The options and context are ignored: no connection is made and the call reports
        /// connected on the UI thread, unlike the Twilio SDK, which connects to Twilio.
        /// </summary>
        public static Call Connect(Context context, ConnectOptions connectOptions, Call.IListener listener)
        {
            return PlainCall.Start(listener, null);
        }

        /// <summary>
        /// Reports success for any token without contacting a server, unlike the SDK, which
        /// registers with Twilio and can report an error.
        /// </summary>
        public static void Register(string accessToken, RegistrationChannel channel, string fcmToken, IRegistrationListener listener)
        {
            MainThread.Post(() => listener.OnRegistered(accessToken, fcmToken));
        }

        public static void Unregister(string accessToken, RegistrationChannel channel, string fcmToken, IUnregistrationListener listener)
        {
            MainThread.Post(() => listener.OnUnregistered(accessToken, fcmToken));
        }

        /// <summary>Turns a call push ("twi_message_type" call or cancel) into an invite; false for other messages.</summary>
        public static bool HandleMessage(Context context, IDictionary<string, string> data, IMessageListener listener)
        {
            if (data == null || !data.TryGetValue("twi_message_type", out var type))
                return false;
            data.TryGetValue("twi_from", out var from);
            // Any message with twi_message_type that is not the cancel type becomes an invite
            // here, unlike the SDK, which checks the message type and its fields.
            if (type == "twilio.voice.cancel")
                MainThread.Post(() => listener.OnCancelledCallInvite(new CancelledCallInvite(from), null));
            else
                MainThread.Post(() => listener.OnCallInvite(new CallInvite(from)));
            return true;
        }
    }

    /// <summary>The call as the stand-in service runs it: connecting, then connected, then disconnected.</summary>
    sealed class PlainCall : Call
    {
        readonly Call.IListener listener;
        readonly string from;
        State state = State.Connecting;
        bool muted;

        PlainCall(Call.IListener listener, string from)
            : base(JNIEnv.StartCreateInstance("com/twilio/voice/Call", "()V"), JniHandleOwnership.TransferLocalRef)
        {
            this.listener = listener;
            this.from = from;
        }

        internal static PlainCall Start(Call.IListener listener, string from)
        {
            var call = new PlainCall(listener, from);
            MainThread.Post(() =>
            {
                if (call.state != State.Connecting)
                    return;
                call.state = State.Connected;
                listener?.OnConnected(call);
            });
            return call;
        }

        public override bool IsMuted => muted;
        public override string From => from;
        public override State GetState() => state;
        public override void Mute(bool mute) => muted = mute;

        public override void Disconnect()
        {
            if (state == State.Disconnected)
                return;
            state = State.Disconnected;
            MainThread.Post(() => listener?.OnDisconnected(this, null));
        }
    }

    public class CallInvite : Java.Lang.Object
    {
        internal CallInvite(string from) { From = from; }

        public string From { get; }

        public Call Accept(Context context, Call.IListener listener) => PlainCall.Start(listener, From);

        /// <summary>Declines the invite; the stand-in has no caller to tell.</summary>
        public void Reject(Context context)
        {
        }
    }

    public class CancelledCallInvite : Java.Lang.Object
    {
        internal CancelledCallInvite(string from) { From = from; }

        public string From { get; }
    }

    public class ConnectOptions
    {
        ConnectOptions(Builder builder)
        {
            AccessToken = builder.AccessToken;
            Params = builder.Parameters;
        }

        public string AccessToken { get; }
        public IDictionary<string, string> Params { get; }

        public class Builder
        {
            internal string AccessToken;
            internal IDictionary<string, string> Parameters = new Dictionary<string, string>();

            public Builder(string accessToken) { AccessToken = accessToken; }

            public Builder Params(IDictionary<string, string> parameters)
            {
                Parameters = parameters;
                return this;
            }

            public ConnectOptions Build() => new ConnectOptions(this);
        }
    }

    public class VoiceException : Java.Lang.Exception
    {
        protected VoiceException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual int ErrorCode { get; }
    }

    public class CallException : VoiceException
    {
        protected CallException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class BaseTrackStats : Java.Lang.Object
    {
        protected BaseTrackStats(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LocalAudioTrackStats : BaseTrackStats
    {
        protected LocalAudioTrackStats(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
