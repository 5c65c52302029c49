using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoEncoderFactory']"
	[Register("calmemex/webrtc/VideoEncoderFactory", "", "Calmemex.Webrtc.IVideoEncoderFactoryInvoker")]
	public unsafe interface IVideoEncoderFactory : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract createEncoder(Ltvi/webrtc/VideoCodecInfo;)Ltvi/webrtc/VideoEncoder;
		// .end method
		[Register("createEncoder", "(Ltvi/webrtc/VideoCodecInfo;)Ltvi/webrtc/VideoEncoder;", "GetCreateEncoder_Ltvi_webrtc_VideoCodecInfo_Handler:Calmemex.Webrtc.IVideoEncoderFactoryInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.IVideoEncoder CreateEncoder(global::Calmemex.Webrtc.VideoCodecInfo p0);
		// .method public abstract getSupportedCodecs()[Ltvi/webrtc/VideoCodecInfo;
		// .end method
		[Register("getSupportedCodecs", "()[Ltvi/webrtc/VideoCodecInfo;", "GetGetSupportedCodecsHandler:Calmemex.Webrtc.IVideoEncoderFactoryInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecInfo[] GetSupportedCodecs();
	}
}
