/*
 * Exposes a Java participant object to .NET through Android binding metadata. Each read-only
 * property maps to the Java getter named in its Register attribute, and calls go through the
 * invoker type the attribute names. The audio, data and video track lists come back as IList
 * wrappers over the java.util.List each getter returns.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace LorlaRio {
	/// <summary>
	/// The third argument names the invoker class that wraps a Java instance when no managed
	/// implementation of the interface exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/twilio/video/Participant", "", "LorlaRio.IParticipantInvoker")]
	public interface IParticipant : global::Android.Runtime.IJavaObject {
		
		global::System.Collections.Generic.IList<global::LorlaRio.IAudioTrackPublication> AudioTracks {
			[Register ("getAudioTracks", "()Ljava/util/List;", "GetGetAudioTracksHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}

		global::System.Collections.Generic.IList<global::LorlaRio.IDataTrackPublication> DataTracks {
			[Register ("getDataTracks", "()Ljava/util/List;", "GetGetDataTracksHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}

		string Identity {
			[Register ("getIdentity", "()Ljava/lang/String;", "GetGetIdentityHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}

		global::LorlaRio.NetworkQualityLevel NetworkQualityLevel {
			[Register ("getNetworkQualityLevel", "()Lcom/twilio/video/NetworkQualityLevel;", "GetGetNetworkQualityLevelHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}

		string Sid {
			[Register ("getSid", "()Ljava/lang/String;", "GetGetSidHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}

		global::System.Collections.Generic.IList<global::LorlaRio.IVideoTrackPublication> VideoTracks {
			[Register ("getVideoTracks", "()Ljava/util/List;", "GetGetVideoTracksHandler:LorlaRio.IParticipantInvoker, LorlaRio.Android")] get;
		}
	}
}
