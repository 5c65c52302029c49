/*
 * Binds a Java track's enabled flag and name as read-only properties; the ()Z signature on
 * isEnabled marks a Java boolean getter, hence the bool.
 */
using System;
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/Track", "", "LorlaRio.ITrackInvoker")]
	public interface ITrack : global::Android.Runtime.IJavaObject {
		
		bool IsEnabled {
			[Register ("isEnabled", "()Z", "GetIsEnabledHandler:LorlaRio.ITrackInvoker, LorlaRio.Android")] get;
		}

		string Name {
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:LorlaRio.ITrackInvoker, LorlaRio.Android")] get;
		}
	}
}
