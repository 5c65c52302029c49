/*
 * Binds the Java EglBase$Context interface for managed code, and Java objects that implement it
 * are wrapped by the invoker class named in Register.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='EglBase.Context']"
	[Register("calmemex/webrtc/EglBase$Context", "", "Calmemex.Webrtc.IEglBaseContextInvoker")]
	public unsafe interface IEglBaseContext : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Read through the JNI getter getNativeEglContext, whose signature ()J returns a Java long
		/// that arrives here as a C# long.
		/// </summary>
		long NativeEglContext {
			// .method public abstract getNativeEglContext()J
			// .end method
			[Register("getNativeEglContext", "()J", "GetGetNativeEglContextHandler:Calmemex.Webrtc.IEglBaseContextInvoker, LorlaRio.Android")]
			get;
		}
	}
}
