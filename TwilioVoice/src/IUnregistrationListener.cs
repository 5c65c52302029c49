/*
 * Declares the managed form of a Java listener, so Java calls to its onUnregistered and onError
 * methods reach a C# implementation through the named invoker type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
    [global::Android.Runtime.Register ("com/twilio/voice/UnregistrationListener", "", "TwilioVoice.IUnregistrationListenerInvoker")]
    public interface IUnregistrationListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Same signature and parameter types as the registration listener's OnError, but routed
        /// through this interface's own invoker.
        /// </summary>
        [global::Android.Runtime.Register ("onError", "(Lcom/twilio/voice/RegistrationException;Ljava/lang/String;Ljava/lang/String;)V", "GetOnError_Lcom_twilio_voice_RegistrationException_Ljava_lang_String_Ljava_lang_String_Handler:TwilioVoice.IUnregistrationListenerInvoker, TwilioVoice.Android")]
        void OnError (global::TwilioVoice.RegistrationException p0, string p1, string p2);

        /// <summary>
        /// Signature (String, String)V: two Java strings arrive as C# strings, no result.
        /// </summary>
        [global::Android.Runtime.Register ("onUnregistered", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnUnregistered_Ljava_lang_String_Ljava_lang_String_Handler:TwilioVoice.IUnregistrationListenerInvoker, TwilioVoice.Android")]
        void OnUnregistered (string p0, string p1);
    }
}
