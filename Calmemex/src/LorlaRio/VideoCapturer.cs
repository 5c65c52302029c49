/*
 * Binds a Java video capturer and its nested listener. A caller can read SupportedFormats and
 * IsScreencast, then call StartCapture with a format and a listener, and later call StopCapture.
 * The listener's OnCapturerStarted and OnFrameCaptured methods form the callback side, carrying a
 * boolean and a VideoFrame back from Java.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/VideoCapturer", "", "LorlaRio.IVideoCapturerInvoker")]
	public interface IVideoCapturer : global::Android.Runtime.IJavaObject {
		
		bool IsScreencast {
			[Register ("isScreencast", "()Z", "GetIsScreencastHandler:LorlaRio.IVideoCapturerInvoker, LorlaRio.Android")] get;
		}

		global::System.Collections.Generic.IList<global::LorlaRio.VideoFormat> SupportedFormats {
			[Register ("getSupportedFormats", "()Ljava/util/List;", "GetGetSupportedFormatsHandler:LorlaRio.IVideoCapturerInvoker, LorlaRio.Android")] get;
		}

		/// <summary>
		/// p0 is the format to capture in and p1 is the listener object whose methods are declared
		/// on IVideoCapturerListener.
		/// </summary>
		[Register ("startCapture", "(Lcom/twilio/video/VideoFormat;Lcom/twilio/video/VideoCapturer$Listener;)V", "GetStartCapture_Lcom_lorlario_VideoFormat_Lcom_lorlario_VideoCapturer_Listener_Handler:LorlaRio.IVideoCapturerInvoker, LorlaRio.Android")]
		void StartCapture (global::LorlaRio.VideoFormat p0, global::LorlaRio.IVideoCapturerListener p1);

		[Register ("stopCapture", "()V", "GetStopCaptureHandler:LorlaRio.IVideoCapturerInvoker, LorlaRio.Android")]
		void StopCapture ();
	}

	/// <summary>
	/// The '$' in the Java name marks a nested Java type, bound here as its own managed interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/twilio/video/VideoCapturer$Listener", "", "LorlaRio.IVideoCapturerListenerInvoker")]
	public interface IVideoCapturerListener : global::Android.Runtime.IJavaObject {
		
		/// <summary>
		/// The (Z)V signature means one Java boolean argument and no return value.
		/// </summary>
		[Register ("onCapturerStarted", "(Z)V", "GetOnCapturerStarted_ZHandler:LorlaRio.IVideoCapturerListenerInvoker, LorlaRio.Android")]
		void OnCapturerStarted (bool p0);

		[Register ("onFrameCaptured", "(Lcom/twilio/video/VideoFrame;)V", "GetOnFrameCaptured_Lcom_lorlario_VideoFrame_Handler:LorlaRio.IVideoCapturerListenerInvoker, LorlaRio.Android")]
		void OnFrameCaptured (global::LorlaRio.VideoFrame p0);
	}
}
