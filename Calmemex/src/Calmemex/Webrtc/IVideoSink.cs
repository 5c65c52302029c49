using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoSink']"
	[Register ("calmemex/webrtc/VideoSink", "", "Calmemex.Webrtc.IVideoSinkInvoker")]
	public unsafe interface IVideoSink : IJavaObject, IDisposable, IJavaPeerable {
		// .method public abstract onFrame(Ltvi/webrtc/VideoFrame;)V
		// .end method
		[Register ("onFrame", "(Ltvi/webrtc/VideoFrame;)V", "GetOnFrame_Ltvi_webrtc_VideoFrame_Handler:Calmemex.Webrtc.IVideoSinkInvoker, LorlaRio.Android")]
		unsafe void OnFrame (global::Calmemex.Webrtc.VideoFrame p0);
	}
}
