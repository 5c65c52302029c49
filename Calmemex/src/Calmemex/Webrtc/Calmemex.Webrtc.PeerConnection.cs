namespace Calmemex.Webrtc {

	// Metadata.xml XPath class reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']"
	public partial class PeerConnection : global::Java.Lang.Object {
		// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']"
		[global::Android.Runtime.Register ("calmemex/webrtc/PeerConnection$Observer", "", "Calmemex.Webrtc.PeerConnection/IObserverInvoker")]
		public interface IObserver : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onAddStream' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.MediaStream']]"
			[global::Android.Runtime.Register ("onAddStream", "(Ltvi/webrtc/MediaStream;)V", "GetOnAddStream_Ltvi_webrtc_MediaStream_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnAddStream (global::Calmemex.Webrtc.MediaStream p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onAddTrack' and count(parameter)=2 and parameter[1][@type='calmemex.webrtc.RtpReceiver'] and parameter[2][@type='calmemex.webrtc.MediaStream[]']]"
			[global::Android.Runtime.Register ("onAddTrack", "(Ltvi/webrtc/RtpReceiver;[Ltvi/webrtc/MediaStream;)V", "GetOnAddTrack_Ltvi_webrtc_RtpReceiver_arrayLtvi_webrtc_MediaStream_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnAddTrack (global::Calmemex.Webrtc.RtpReceiver p0, global::Calmemex.Webrtc.MediaStream[] p1);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onDataChannel' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.DataChannel']]"
			[global::Android.Runtime.Register ("onDataChannel", "(Ltvi/webrtc/DataChannel;)V", "GetOnDataChannel_Ltvi_webrtc_DataChannel_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnDataChannel (global::Calmemex.Webrtc.DataChannel p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onIceCandidate' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.IceCandidate']]"
			[global::Android.Runtime.Register ("onIceCandidate", "(Ltvi/webrtc/IceCandidate;)V", "GetOnIceCandidate_Ltvi_webrtc_IceCandidate_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnIceCandidate (global::Calmemex.Webrtc.IceCandidate p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onIceCandidatesRemoved' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.IceCandidate[]']]"
			[global::Android.Runtime.Register ("onIceCandidatesRemoved", "([Ltvi/webrtc/IceCandidate;)V", "GetOnIceCandidatesRemoved_arrayLtvi_webrtc_IceCandidate_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnIceCandidatesRemoved (global::Calmemex.Webrtc.IceCandidate[] p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onIceConnectionChange' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.PeerConnection.IceConnectionState']]"
			[global::Android.Runtime.Register ("onIceConnectionChange", "(Ltvi/webrtc/PeerConnection$IceConnectionState;)V", "GetOnIceConnectionChange_Ltvi_webrtc_PeerConnection_IceConnectionState_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnIceConnectionChange (global::Calmemex.Webrtc.PeerConnection.IceConnectionState p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onIceConnectionReceivingChange' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("onIceConnectionReceivingChange", "(Z)V", "GetOnIceConnectionReceivingChange_ZHandler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnIceConnectionReceivingChange (bool p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onIceGatheringChange' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.PeerConnection.IceGatheringState']]"
			[global::Android.Runtime.Register ("onIceGatheringChange", "(Ltvi/webrtc/PeerConnection$IceGatheringState;)V", "GetOnIceGatheringChange_Ltvi_webrtc_PeerConnection_IceGatheringState_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnIceGatheringChange (global::Calmemex.Webrtc.PeerConnection.IceGatheringState p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onRemoveStream' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.MediaStream']]"
			[global::Android.Runtime.Register ("onRemoveStream", "(Ltvi/webrtc/MediaStream;)V", "GetOnRemoveStream_Ltvi_webrtc_MediaStream_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnRemoveStream (global::Calmemex.Webrtc.MediaStream p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onRenegotiationNeeded' and count(parameter)=0]"
			[global::Android.Runtime.Register ("onRenegotiationNeeded", "()V", "GetOnRenegotiationNeededHandler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnRenegotiationNeeded ();

			// Metadata.xml XPath method reference: path="/api/package[@name='calmemex.webrtc']/class[@name='PeerConnection']/interface[@name='PeerConnection.Observer']/method[@name='onSignalingChange' and count(parameter)=1 and parameter[1][@type='calmemex.webrtc.PeerConnection.SignalingState']]"
			[global::Android.Runtime.Register ("onSignalingChange", "(Ltvi/webrtc/PeerConnection$SignalingState;)V", "GetOnSignalingChange_Ltvi_webrtc_PeerConnection_SignalingState_Handler:Calmemex.Webrtc.PeerConnection/IObserverInvoker, Twilio.Video.Android")]
			void OnSignalingChange (global::Calmemex.Webrtc.PeerConnection.SignalingState p0);

		}
	}
}
