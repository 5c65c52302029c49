/*
 * Declares a callback the Java side invokes with a list of stats reports; the signature
 * (Ljava/util/List;)V means one list argument and no return value.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/StatsListener", "", "LorlaRio.IStatsListenerInvoker")]
	public interface IStatsListener : global::Android.Runtime.IJavaObject {
		
		[Register ("onStats", "(Ljava/util/List;)V", "GetOnStats_Ljava_util_List_Handler:LorlaRio.IStatsListenerInvoker, LorlaRio.Android")]
		void OnStats (global::System.Collections.Generic.IList<global::LorlaRio.StatsReport> p0);
	}
}
