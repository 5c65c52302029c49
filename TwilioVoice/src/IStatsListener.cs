/*
 * Declares the managed form of a Java stats listener, so Java calls to onStats reach a C#
 * implementation through the named invoker.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
    [global::Android.Runtime.Register ("com/twilio/voice/StatsListener", "", "TwilioVoice.IStatsListenerInvoker")]
    public interface IStatsListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The Java side passes a java.util.List, which arrives here as an IList of StatsReport
        /// objects.
        /// </summary>
        [global::Android.Runtime.Register ("onStats", "(Ljava/util/List;)V", "GetOnStats_Ljava_util_List_Handler:TwilioVoice.IStatsListenerInvoker, TwilioVoice.Android")]
        void OnStats (global::System.Collections.Generic.IList<global::TwilioVoice.StatsReport> p0);
    }
}
