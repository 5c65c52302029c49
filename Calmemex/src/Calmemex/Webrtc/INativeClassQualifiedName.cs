/*
 * Binds the Java annotation NativeClassQualifiedName in the same way, as an IAnnotation whose only
 * element is read through Value.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='NativeClassQualifiedName']"
	[Register("calmemex/webrtc/NativeClassQualifiedName", "", "Calmemex.Webrtc.INativeClassQualifiedNameInvoker")]
	public unsafe interface INativeClassQualifiedName : Java.Lang.Annotation.IAnnotation, IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Register ties Value to the Java element value() and to the handler getter on
		/// INativeClassQualifiedNameInvoker.
		/// </summary>
		[Register("value", "()Ljava/lang/String;", "GetValueHandler:Calmemex.Webrtc.INativeClassQualifiedNameInvoker, LorlaRio.Android")]
		string Value();
	}
}
