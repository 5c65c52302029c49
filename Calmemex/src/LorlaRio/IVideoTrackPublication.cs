/*
 * Extends the track publication binding with one getter that returns the published video track as
 * the managed VideoTrack type, as its JNI return signature shows.
 */
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/VideoTrackPublication", "", "LorlaRio.IVideoTrackPublicationInvoker")]
	public interface IVideoTrackPublication : global::LorlaRio.ITrackPublication {
		
		global::LorlaRio.VideoTrack VideoTrack {
			[Register ("getVideoTrack", "()Lcom/twilio/video/VideoTrack;", "GetGetVideoTrackHandler:LorlaRio.IVideoTrackPublicationInvoker, LorlaRio.Android")] get;
		}
	}
}
