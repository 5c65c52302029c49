using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='SdpObserver']"
	[Register("calmemex/webrtc/SdpObserver", "", "Calmemex.Webrtc.ISdpObserverInvoker")]
	public interface ISdpObserver : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onCreateFailure(Ljava/lang/String;)V
		// .end method
		[Register("onCreateFailure", "(Ljava/lang/String;)V", "GetOnCreateFailure_Ljava_lang_String_Handler:Calmemex.Webrtc.ISdpObserverInvoker, LorlaRio.Android")]
		unsafe void OnCreateFailure(string p0);
		// .method public abstract onCreateSuccess(Ltvi/webrtc/SessionDescription;)V
		// .end method
		[Register("onCreateSuccess", "(Ltvi/webrtc/SessionDescription;)V", "GetOnCreateSuccess_Ltvi_webrtc_SessionDescription_Handler:Calmemex.Webrtc.ISdpObserverInvoker, LorlaRio.Android")]
		unsafe void OnCreateSuccess(global::Calmemex.Webrtc.SessionDescription p0);
		// .method public abstract onSetFailure(Ljava/lang/String;)V
		// .end method
		[Register("onSetFailure", "(Ljava/lang/String;)V", "GetOnSetFailure_Ljava_lang_String_Handler:Calmemex.Webrtc.ISdpObserverInvoker, LorlaRio.Android")]
		unsafe void OnSetFailure(string p0);
		// .method public abstract onSetSuccess()V
		// .end method
		[Register("onSetSuccess", "()V", "GetOnSetSuccessHandler:Calmemex.Webrtc.ISdpObserverInvoker, LorlaRio.Android")]
		unsafe void OnSetSuccess();
	}
}
