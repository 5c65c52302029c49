using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='CameraParameterUpdater']"
	[Register("com/twilio/video/CameraParameterUpdater", "", "LorlaRio.ICameraParameterUpdaterInvoker")]
	public unsafe interface ICameraParameterUpdater : IJavaObject, IDisposable, IJavaPeerable
	{
		// .method public abstract apply(Landroid/hardware/Camera$Parameters;)V
		// .end method
		[Register("apply", "(Landroid/hardware/Camera$Parameters;)V", "GetApply_Landroid_hardware_Camera_Parameters_Handler:LorlaRio.ICameraParameterUpdaterInvoker, LorlaRio.Android")]
		unsafe void Apply(global::Android.Hardware.Camera.Parameters p0);
	}
}
