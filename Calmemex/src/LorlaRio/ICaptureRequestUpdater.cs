using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='CaptureRequestUpdater']"
	[Register("com/twilio/video/CaptureRequestUpdater", "", "LorlaRio.ICaptureRequestUpdaterInvoker")]
	public unsafe interface ICaptureRequestUpdater : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract apply(Landroid/hardware/camera2/CaptureRequest$Builder;)V
		// .end method
		[Register("apply", "(Landroid/hardware/camera2/CaptureRequest$Builder;)V", "GetApply_Landroid_hardware_camera2_CaptureRequest_Builder_Handler:LorlaRio.ICaptureRequestUpdaterInvoker, LorlaRio.Android")]
		unsafe void Apply(global::Android.Hardware.Camera2.CaptureRequest.Builder p0);
	}
}
