using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='FecControllerFactoryFactoryInterface']"
	[Register("calmemex/webrtc/FecControllerFactoryFactoryInterface", "", "Calmemex.Webrtc.IFecControllerFactoryFactoryInterfaceInvoker")]
	public unsafe interface IFecControllerFactoryFactoryInterface : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract createNative()J
		// .end method
		[Register("createNative", "()J", "GetCreateNativeHandler:Calmemex.Webrtc.IFecControllerFactoryFactoryInterfaceInvoker, LorlaRio.Android")]
		unsafe long CreateNative();
	}
}
