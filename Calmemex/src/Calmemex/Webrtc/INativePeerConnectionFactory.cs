using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='NativePeerConnectionFactory']"
	[Register("calmemex/webrtc/NativePeerConnectionFactory", "", "Calmemex.Webrtc.INativePeerConnectionFactoryInvoker")]
	public unsafe interface INativePeerConnectionFactory : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract createNativePeerConnection()J
		// .end method
		[Register("createNativePeerConnection", "()J", "GetCreateNativePeerConnectionHandler:Calmemex.Webrtc.INativePeerConnectionFactoryInvoker, LorlaRio.Android")]
		unsafe long CreateNativePeerConnection();
	}
}
