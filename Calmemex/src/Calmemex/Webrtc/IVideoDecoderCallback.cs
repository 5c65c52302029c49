using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoDecoder.Callback']"
	[Register("calmemex/webrtc/VideoDecoder$Callback", "", "Calmemex.Webrtc.IVideoDecoderCallbackInvoker")]
	public unsafe interface IVideoDecoderCallback : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onDecodedFrame(Ltvi/webrtc/VideoFrame;Ljava/lang/Integer;Ljava/lang/Integer;)V
		// .end method
		[Register("onDecodedFrame", "(Ltvi/webrtc/VideoFrame;Ljava/lang/Integer;Ljava/lang/Integer;)V", "GetOnDecodedFrame_Ltvi_webrtc_VideoFrame_Ljava_lang_Integer_Ljava_lang_Integer_Handler:Calmemex.Webrtc.IVideoDecoderCallbackInvoker, LorlaRio.Android")]
		unsafe void OnDecodedFrame(global::Calmemex.Webrtc.VideoFrame p0, global::Java.Lang.Integer p1, global::Java.Lang.Integer p2);
	}
}
