using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoDecoderFactory']"
	[Register("calmemex/webrtc/VideoDecoderFactory", "", "Calmemex.Webrtc.IVideoDecoderFactoryInvoker")]
	public unsafe interface IVideoDecoderFactory : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract createDecoder(Ljava/lang/String;)Ltvi/webrtc/VideoDecoder;
		// .end method
		[Register("createDecoder", "(Ljava/lang/String;)Ltvi/webrtc/VideoDecoder;", "GetCreateDecoder_Ljava_lang_String_Handler:Calmemex.Webrtc.IVideoDecoderFactoryInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.IVideoDecoder CreateDecoder(string p0);
	}
}
