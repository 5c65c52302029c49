using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
    /// <summary>
    /// The Register attribute ties this interface to the Java type by its JNI name and names the
    /// invoker class that wraps Java implementations, so renaming either breaks the binding at run
    /// time.
    /// </summary>
    [global::Android.Runtime.Register ("com/twilio/voice/MessageListener", "", "TwilioVoice.IMessageListenerInvoker")]
    public interface IMessageListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        [global::Android.Runtime.Register ("onCallInvite", "(Lcom/twilio/voice/CallInvite;)V", "GetOnCallInvite_Lcom_twilio_voice_CallInvite_Handler:TwilioVoice.IMessageListenerInvoker, TwilioVoice.Android")]
        void OnCallInvite (global::TwilioVoice.CallInvite p0);

        /// <summary>
        /// The JNI signature must match the Java method exactly: a cancelled invite plus an
        /// exception, in that order.
        /// </summary>
        [global::Android.Runtime.Register ("onCancelledCallInvite", "(Lcom/twilio/voice/CancelledCallInvite;Lcom/twilio/voice/CallException;)V", "GetOnCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_Handler:TwilioVoice.IMessageListenerInvoker, TwilioVoice.Android")]
        void OnCancelledCallInvite (global::TwilioVoice.CancelledCallInvite p0, global::TwilioVoice.CallException p1);
    }
}
