/*
 * Declares the managed form of a Java listener, so Java calls to its onRegistered and onError
 * methods reach a C# implementation through the named invoker type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
    [global::Android.Runtime.Register ("com/twilio/voice/RegistrationListener", "", "TwilioVoice.IRegistrationListenerInvoker")]
    public interface IRegistrationListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The signature takes a RegistrationException plus two Java Strings and returns void; the
        /// handler string names the invoker method that routes the Java call here.
        /// </summary>
        [global::Android.Runtime.Register ("onError", "(Lcom/twilio/voice/RegistrationException;Ljava/lang/String;Ljava/lang/String;)V", "GetOnError_Lcom_twilio_voice_RegistrationException_Ljava_lang_String_Ljava_lang_String_Handler:TwilioVoice.IRegistrationListenerInvoker, TwilioVoice.Android")]
        void OnError (global::TwilioVoice.RegistrationException p0, string p1, string p2);

        /// <summary>
        /// Signature (String, String)V: two Java strings arrive as C# strings, no result.
        /// </summary>
        [global::Android.Runtime.Register ("onRegistered", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnRegistered_Ljava_lang_String_Ljava_lang_String_Handler:TwilioVoice.IRegistrationListenerInvoker, TwilioVoice.Android")]
        void OnRegistered (string p0, string p1);
    }
}
