using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoCapturer.CapturerObserver']"
	[Register("calmemex/webrtc/VideoCapturer$CapturerObserver", "", "Calmemex.Webrtc.IVideoCapturerCapturerObserverInvoker")]
	public unsafe interface IVideoCapturerCapturerObserver : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onCapturerStarted(Z)V
		// .end method
		[Register("onCapturerStarted", "(Z)V", "GetOnCapturerStarted_ZHandler:Calmemex.Webrtc.IVideoCapturerCapturerObserverInvoker, LorlaRio.Android")]
		unsafe void OnCapturerStarted(bool p0);
		// .method public abstract onCapturerStopped()V
		// .end method
		[Register("onCapturerStopped", "()V", "GetOnCapturerStoppedHandler:Calmemex.Webrtc.IVideoCapturerCapturerObserverInvoker, LorlaRio.Android")]
		unsafe void OnCapturerStopped();
		// .method public abstract onFrameCaptured(Ltvi/webrtc/VideoFrame;)V
		// .end method
		[Register("onFrameCaptured", "(Ltvi/webrtc/VideoFrame;)V", "GetOnFrameCaptured_Ltvi_webrtc_VideoFrame_Handler:Calmemex.Webrtc.IVideoCapturerCapturerObserverInvoker, LorlaRio.Android")]
		unsafe void OnFrameCaptured(global::Calmemex.Webrtc.VideoFrame p0);
	}
}
