using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='CameraVideoCapturer.CameraSwitchHandler']"
	[Register("calmemex/webrtc/CameraVideoCapturer$CameraSwitchHandler", "", "Calmemex.Webrtc.ICameraVideoCapturerCameraSwitchHandlerInvoker")]
	public interface ICameraVideoCapturerCameraSwitchHandler : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onCameraSwitchDone(Z)V
		// .end method
		[Register("onCameraSwitchDone", "(Z)V", "GetOnCameraSwitchDone_ZHandler:Calmemex.Webrtc.ICameraVideoCapturerCameraSwitchHandlerInvoker, LorlaRio.Android")]
		unsafe void OnCameraSwitchDone(bool p0);
		// .method public abstract onCameraSwitchError(Ljava/lang/String;)V
		// .end method
		[Register("onCameraSwitchError", "(Ljava/lang/String;)V", "GetOnCameraSwitchError_Ljava_lang_String_Handler:Calmemex.Webrtc.ICameraVideoCapturerCameraSwitchHandlerInvoker, LorlaRio.Android")]
		unsafe void OnCameraSwitchError(string p0);
	}
}
