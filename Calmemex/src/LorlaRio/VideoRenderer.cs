/*
 * Binds a Java video renderer that takes I420Frame objects through RenderFrame, plus a separate
 * interface for the nested Java Listener type with first-frame and frame-dimension callbacks.
 */
using Android.Runtime;

namespace LorlaRio {
	[global::Android.Runtime.Register ("com/twilio/video/VideoRenderer", "", "LorlaRio.IVideoRendererInvoker")]
	public interface IVideoRenderer : global::Android.Runtime.IJavaObject {
		
		[Register ("renderFrame", "(Lcom/twilio/video/I420Frame;)V", "GetRenderFrame_Lcom_lorlario_I420Frame_Handler:LorlaRio.IVideoRendererInvoker, LorlaRio.Android")]
		void RenderFrame (global::LorlaRio.I420Frame p0);
	}

	[global::Android.Runtime.Register ("com/twilio/video/VideoRenderer$Listener", "", "LorlaRio.IVideoRendererListenerInvoker")]
	public interface IVideoRendererListener : global::Android.Runtime.IJavaObject {
		
		[Register ("onFirstFrame", "()V", "GetOnFirstFrameHandler:LorlaRio.IVideoRendererListenerInvoker, LorlaRio.Android")]
		void OnFirstFrame ();

		/// <summary>
		/// The (III)V signature means three Java int arguments and no return value; the binding
		/// keeps the generic names p0 to p2.
		/// </summary>
		[Register ("onFrameDimensionsChanged", "(III)V", "GetOnFrameDimensionsChanged_IIIHandler:LorlaRio.IVideoRendererListenerInvoker, LorlaRio.Android")]
		void OnFrameDimensionsChanged (int p0, int p1, int p2);
	}
}
