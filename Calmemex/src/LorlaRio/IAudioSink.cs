/*
 * Binds a Java audio sink interface with a single callback, RenderSample, which a managed class
 * can implement to receive audio data.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='AudioSink']"
	[Register ("com/twilio/video/AudioSink", "", "LorlaRio.IAudioSinkInvoker")]
	public unsafe interface IAudioSink : IJavaObject, IDisposable, IJavaPeerable {
		/// <summary>
		/// The JNI signature (Ljava/nio/ByteBuffer;III)V passes a Java ByteBuffer and three ints,
		/// bound here as p0 and p1 to p3, and returns nothing.
		/// </summary>
		[Register ("renderSample", "(Ljava/nio/ByteBuffer;III)V", "GetRenderSample_Ljava_nio_ByteBuffer_IIIHandler:LorlaRio.IAudioSinkInvoker, LorlaRio.Android")]
		void RenderSample (global::Java.Nio.ByteBuffer p0, int p1, int p2, int p3);
	}
}
