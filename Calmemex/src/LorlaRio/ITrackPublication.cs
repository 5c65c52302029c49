/*
 * Binds the read-only state of a Java track publication: whether its track is enabled, plus its
 * track name and track SID, each fetched through the Java getter its Register attribute names.
 */
using System;
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/TrackPublication", "", "LorlaRio.ITrackPublicationInvoker")]
	public interface ITrackPublication : global::Android.Runtime.IJavaObject {
		
		bool IsTrackEnabled {
			[Register ("isTrackEnabled", "()Z", "GetIsTrackEnabledHandler:LorlaRio.ITrackPublicationInvoker, LorlaRio.Android")] get;
		}

		string TrackName {
			[Register ("getTrackName", "()Ljava/lang/String;", "GetGetTrackNameHandler:LorlaRio.ITrackPublicationInvoker, LorlaRio.Android")] get;
		}

		string TrackSid {
			[Register ("getTrackSid", "()Ljava/lang/String;", "GetGetTrackSidHandler:LorlaRio.ITrackPublicationInvoker, LorlaRio.Android")] get;
		}
	}
}
