using Android.Runtime;

namespace LorlaRio {
	public partial class LocalParticipant {
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']"
		[Register ("com/twilio/video/LocalParticipant$Listener", "", "TwilioVideo.LocalParticipant/IListenerInvoker")]
		public partial interface IListener : global::Android.Runtime.IJavaObject {
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onAudioTrackPublicationFailed' and count(parameter)=3 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalAudioTrack'] and parameter[3][@type='com.twilio.video.TwilioException']]"
			[Register ("onAudioTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalAudioTrack;Lcom/twilio/video/TwilioException;)V", "GetOnAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnAudioTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrack p1, global::LorlaRio.TwilioException p2);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onAudioTrackPublished' and count(parameter)=2 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalAudioTrackPublication']]"
			[Register ("onAudioTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalAudioTrackPublication;)V", "GetOnAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnAudioTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrackPublication p1);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onDataTrackPublicationFailed' and count(parameter)=3 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalDataTrack'] and parameter[3][@type='com.twilio.video.TwilioException']]"
			[Register ("onDataTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalDataTrack;Lcom/twilio/video/TwilioException;)V", "GetOnDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnDataTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrack p1, global::LorlaRio.TwilioException p2);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onDataTrackPublished' and count(parameter)=2 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalDataTrackPublication']]"
			[Register ("onDataTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalDataTrackPublication;)V", "GetOnDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnDataTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrackPublication p1);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onNetworkQualityLevelChanged' and count(parameter)=2 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.NetworkQualityLevel']]"
			[Register ("onNetworkQualityLevelChanged", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/NetworkQualityLevel;)V", "GetOnNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnNetworkQualityLevelChanged (global::LorlaRio.LocalParticipant localParticipant, global::LorlaRio.NetworkQualityLevel networkQualityLevel);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onVideoTrackPublicationFailed' and count(parameter)=3 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalVideoTrack'] and parameter[3][@type='com.twilio.video.TwilioException']]"
			[Register ("onVideoTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalVideoTrack;Lcom/twilio/video/TwilioException;)V", "GetOnVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnVideoTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrack p1, global::LorlaRio.TwilioException p2);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']/method[@name='onVideoTrackPublished' and count(parameter)=2 and parameter[1][@type='com.twilio.video.LocalParticipant'] and parameter[2][@type='com.twilio.video.LocalVideoTrackPublication']]"
			[Register ("onVideoTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalVideoTrackPublication;)V", "GetOnVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_Handler:TwilioVideo.LocalParticipant/IListenerInvoker, Twilio.Video.Android")]
			void OnVideoTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrackPublication p1);
			
		}
	}
}
