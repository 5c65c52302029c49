using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='VideoCapturer']"
	[Register("calmemex/webrtc/VideoCapturer", "", "Calmemex.Webrtc.IVideoCapturerInvoker")]
	public unsafe interface IVideoCapturer : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// isScreencast()Z is bound as a read-only property. The Dispose() declared below binds
		/// Java dispose() and has the same C# signature as IDisposable.Dispose, so one public
		/// Dispose in an implementing class serves both. StartCapture and ChangeCaptureFormat each
		/// take three Java ints '(III)', in the order the Java method declares them.
		/// </summary>
		bool IsScreencast {
			// .method public abstract isScreencast()Z
			// .end method
			[Register("isScreencast", "()Z", "GetIsScreencastHandler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
			get;
		}
		
		// .method public abstract changeCaptureFormat(III)V
		// .end method
		[Register("changeCaptureFormat", "(III)V", "GetChangeCaptureFormat_IIIHandler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
		unsafe void ChangeCaptureFormat(int p0, int p1, int p2);
		// .method public abstract dispose()V
		// .end method
		[Register("dispose", "()V", "GetDisposeHandler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
		unsafe void Dispose();
		// .method public abstract initialize(Ltvi/webrtc/SurfaceTextureHelper;Landroid/content/Context;Ltvi/webrtc/VideoCapturer$CapturerObserver;)V
		// .end method
		[Register("initialize", "(Ltvi/webrtc/SurfaceTextureHelper;Landroid/content/Context;Ltvi/webrtc/VideoCapturer$CapturerObserver;)V", "GetInitialize_Ltvi_webrtc_SurfaceTextureHelper_Landroid_content_Context_Ltvi_webrtc_VideoCapturer_CapturerObserver_Handler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
		unsafe void Initialize(global::Calmemex.Webrtc.SurfaceTextureHelper p0, global::Android.Content.Context p1, global::Calmemex.Webrtc.IVideoCapturerCapturerObserver p2);
		// .method public abstract startCapture(III)V
		// .end method
		[Register("startCapture", "(III)V", "GetStartCapture_IIIHandler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
		unsafe void StartCapture(int p0, int p1, int p2);
		// .method public abstract stopCapture()V
		// .end method
		[Register("stopCapture", "()V", "GetStopCaptureHandler:Calmemex.Webrtc.IVideoCapturerInvoker, LorlaRio.Android")]
		unsafe void StopCapture();
	}
}
