using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='NativeLibraryLoader']"
	[Register("calmemex/webrtc/NativeLibraryLoader", "", "Calmemex.Webrtc.INativeLibraryLoaderInvoker")]
	public unsafe interface INativeLibraryLoader : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract load(Ljava/lang/String;)Z
		// .end method
		[Register("load", "(Ljava/lang/String;)Z", "GetLoad_Ljava_lang_String_Handler:Calmemex.Webrtc.INativeLibraryLoaderInvoker, LorlaRio.Android")]
		unsafe bool Load(string p0);
	}
}
