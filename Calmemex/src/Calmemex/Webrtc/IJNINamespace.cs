/*
 * Exposes a Java annotation type to managed code; deriving from IAnnotation marks it as an
 * annotation binding, not a callable service.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='JNINamespace']"
	[Register("calmemex/webrtc/JNINamespace", "", "Calmemex.Webrtc.IJNINamespaceInvoker")]
	public unsafe interface IJNINamespace : Java.Lang.Annotation.IAnnotation, IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Maps the annotation element value(), and the Java String it returns is handed back as a
		/// C# string.
		/// </summary>
		[Register("value", "()Ljava/lang/String;", "GetValueHandler:Calmemex.Webrtc.IJNINamespaceInvoker, LorlaRio.Android")]
		string Value();
	}
}
