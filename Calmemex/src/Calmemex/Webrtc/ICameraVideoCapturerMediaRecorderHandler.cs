using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='CameraVideoCapturer.MediaRecorderHandler']"
	[Register("calmemex/webrtc/CameraVideoCapturer$MediaRecorderHandler", "", "Calmemex.Webrtc.ICameraVideoCapturerMediaRecorderHandlerInvoker")]
	public interface ICameraVideoCapturerMediaRecorderHandler : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onMediaRecorderError(Ljava/lang/String;)V
		// .end method
		[Register("onMediaRecorderError", "(Ljava/lang/String;)V", "GetOnMediaRecorderError_Ljava_lang_String_Handler:Calmemex.Webrtc.ICameraVideoCapturerMediaRecorderHandlerInvoker, LorlaRio.Android")]
		unsafe void OnMediaRecorderError(string p0);
		// .method public abstract onMediaRecorderSuccess()V
		// .end method
		[Register("onMediaRecorderSuccess", "()V", "GetOnMediaRecorderSuccessHandler:Calmemex.Webrtc.ICameraVideoCapturerMediaRecorderHandlerInvoker, LorlaRio.Android")]
		unsafe void OnMediaRecorderSuccess();
	}
}
