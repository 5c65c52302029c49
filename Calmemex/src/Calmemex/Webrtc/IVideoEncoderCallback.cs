using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoEncoder.Callback']"
	[Register("calmemex/webrtc/VideoEncoder$Callback", "", "Calmemex.Webrtc.IVideoEncoderCallbackInvoker")]
	public unsafe interface IVideoEncoderCallback : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract onEncodedFrame(Ltvi/webrtc/EncodedImage;Ltvi/webrtc/VideoEncoder$CodecSpecificInfo;)V
		// .end method
		[Register("onEncodedFrame", "(Ltvi/webrtc/EncodedImage;Ltvi/webrtc/VideoEncoder$CodecSpecificInfo;)V", "GetOnEncodedFrame_Ltvi_webrtc_EncodedImage_Ltvi_webrtc_VideoEncoder_CodecSpecificInfo_Handler:Calmemex.Webrtc.IVideoEncoderCallbackInvoker, LorlaRio.Android")]
		unsafe void OnEncodedFrame(global::Calmemex.Webrtc.EncodedImage p0, global::Calmemex.Webrtc.VideoEncoderCodecSpecificInfo p1);
	}
}
