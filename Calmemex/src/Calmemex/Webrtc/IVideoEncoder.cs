/*
 * Binds a Java video encoder interface, so managed code can call a Java encoder and a managed
 * class can implement one for Java callers. Each member's Register attribute gives the Java method
 * name, its JNI signature, and a handler getter on IVideoEncoderInvoker; that getter is used when
 * Java calls into a managed implementation. Every method returns a VideoCodecStatus, so success or
 * failure comes back as a status object rather than an exception. InitEncode takes a
 * VideoEncoderSettings and an IVideoEncoderCallback, and EncodedImage objects reach managed code
 * through that callback's OnEncodedFrame rather than through Encode's return value. Java nested
 * types such as VideoEncoder$EncodeInfo and VideoEncoder$BitrateAllocation appear here as flat
 * class names like VideoEncoderEncodeInfo and VideoEncoderBitrateAllocation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoEncoder']"
	[Register("calmemex/webrtc/VideoEncoder", "", "Calmemex.Webrtc.IVideoEncoderInvoker")]
	public unsafe interface IVideoEncoder : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Read through getImplementationName, whose signature ()Ljava/lang/String; returns a Java
		/// String that managed code receives as a C# string.
		/// </summary>
		string ImplementationName {
			// .method public abstract getImplementationName()Ljava/lang/String;
			// .end method
			[Register("getImplementationName", "()Ljava/lang/String;", "GetGetImplementationNameHandler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
			get;
		}
		
		/// <summary>
		/// Read through getScalingSettings; the JNI return type names the nested Java class
		/// VideoEncoder$ScalingSettings, which is bound here as the flat class
		/// VideoEncoderScalingSettings.
		/// </summary>
		global::Calmemex.Webrtc.VideoEncoderScalingSettings ScalingSettings {
			// .method public abstract getScalingSettings()Ltvi/webrtc/VideoEncoder$ScalingSettings;
			// .end method
			[Register("getScalingSettings", "()Ltvi/webrtc/VideoEncoder$ScalingSettings;", "GetGetScalingSettingsHandler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
			get;
		}
		
		// .method public abstract encode(Ltvi/webrtc/VideoFrame;Ltvi/webrtc/VideoEncoder$EncodeInfo;)Ltvi/webrtc/VideoCodecStatus;
		// .end method
		[Register("encode", "(Ltvi/webrtc/VideoFrame;Ltvi/webrtc/VideoEncoder$EncodeInfo;)Ltvi/webrtc/VideoCodecStatus;", "GetEncode_Ltvi_webrtc_VideoFrame_Ltvi_webrtc_VideoEncoder_EncodeInfo_Handler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecStatus Encode(global::Calmemex.Webrtc.VideoFrame p0, global::Calmemex.Webrtc.VideoEncoderEncodeInfo p1);
		// .method public abstract initEncode(Ltvi/webrtc/VideoEncoder$Settings;Ltvi/webrtc/VideoEncoder$Callback;)Ltvi/webrtc/VideoCodecStatus;
		// .end method
		[Register("initEncode", "(Ltvi/webrtc/VideoEncoder$Settings;Ltvi/webrtc/VideoEncoder$Callback;)Ltvi/webrtc/VideoCodecStatus;", "GetInitEncode_Ltvi_webrtc_VideoEncoder_Settings_Ltvi_webrtc_VideoEncoder_Callback_Handler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecStatus InitEncode(global::Calmemex.Webrtc.VideoEncoderSettings p0, global::Calmemex.Webrtc.IVideoEncoderCallback p1);
		// .method public abstract release()Ltvi/webrtc/VideoCodecStatus;
		// .end method
		[Register("release", "()Ltvi/webrtc/VideoCodecStatus;", "GetReleaseHandler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecStatus Release();
		// .method public abstract setChannelParameters(SJ)Ltvi/webrtc/VideoCodecStatus;
		// .end method
		[Register("setChannelParameters", "(SJ)Ltvi/webrtc/VideoCodecStatus;", "GetSetChannelParameters_SJHandler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecStatus SetChannelParameters(short p0, long p1);
		// .method public abstract setRateAllocation(Ltvi/webrtc/VideoEncoder$BitrateAllocation;I)Ltvi/webrtc/VideoCodecStatus;
		// .end method
		[Register("setRateAllocation", "(Ltvi/webrtc/VideoEncoder$BitrateAllocation;I)Ltvi/webrtc/VideoCodecStatus;", "GetSetRateAllocation_Ltvi_webrtc_VideoEncoder_BitrateAllocation_IHandler:Calmemex.Webrtc.IVideoEncoderInvoker, LorlaRio.Android")]
		unsafe global::Calmemex.Webrtc.VideoCodecStatus SetRateAllocation(global::Calmemex.Webrtc.VideoEncoderBitrateAllocation p0, int p1);
	}
}
