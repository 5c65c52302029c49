using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='EglBase']"
	[Register("calmemex/webrtc/EglBase", "", "Calmemex.Webrtc.IEglBaseInvoker")]
	public unsafe interface IEglBase : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Each Register string pairs a Java method name with its JNI descriptor, and both must
		/// match the Java side exactly for the call to bind. The two createSurface overloads and
		/// the two swapBuffers overloads share a Java name, so only the descriptor and a distinct
		/// handler name tell them apart. The attribute sits on the get accessor because the
		/// accessor is the bound method.
		/// </summary>
		global::Calmemex.Webrtc.IEglBaseContext EglBaseContext {
			// .method public abstract getEglBaseContext()Ltvi/webrtc/EglBase$Context;
			// .end method
			[Register("getEglBaseContext", "()Ltvi/webrtc/EglBase$Context;", "GetGetEglBaseContextHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
			get;
		}
		
		/// <summary>
		/// '()Z' means no arguments and a Java boolean result, read here as a C# bool. SurfaceWidth
		/// and SurfaceHeight stay methods returning int ('()I'), and CreatePbufferSurface takes two
		/// Java ints '(II)'.
		/// </summary>
		bool HasSurface {
			// .method public abstract hasSurface()Z
			// .end method
			[Register("hasSurface", "()Z", "GetHasSurfaceHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
			get;
		}

		// .method public abstract createDummyPbufferSurface()V
		// .end method
		[Register("createDummyPbufferSurface", "()V", "GetCreateDummyPbufferSurfaceHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void CreateDummyPbufferSurface();
		// .method public abstract createPbufferSurface(II)V
		// .end method
		[Register("createPbufferSurface", "(II)V", "GetCreatePbufferSurface_IIHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void CreatePbufferSurface(int p0, int p1);
		// .method public abstract createSurface(Landroid/graphics/SurfaceTexture;)V
		// .end method
		[Register("createSurface", "(Landroid/graphics/SurfaceTexture;)V", "GetCreateSurface_Landroid_graphics_SurfaceTexture_Handler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void CreateSurface(global::Android.Graphics.SurfaceTexture p0);
		// .method public abstract createSurface(Landroid/view/Surface;)V
		// .end method
		[Register("createSurface", "(Landroid/view/Surface;)V", "GetCreateSurface_Landroid_view_Surface_Handler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void CreateSurface(global::Android.Views.Surface p0);
		// .method public abstract detachCurrent()V
		// .end method
		[Register("detachCurrent", "()V", "GetDetachCurrentHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void DetachCurrent();
		// .method public abstract makeCurrent()V
		// .end method
		[Register("makeCurrent", "()V", "GetMakeCurrentHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void MakeCurrent();
		// .method public abstract release()V
		// .end method
		[Register("release", "()V", "GetReleaseHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void Release();
		// .method public abstract releaseSurface()V
		// .end method
		[Register("releaseSurface", "()V", "GetReleaseSurfaceHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void ReleaseSurface();
		// .method public abstract surfaceHeight()I
		// .end method
		[Register("surfaceHeight", "()I", "GetSurfaceHeightHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe int SurfaceHeight();
		// .method public abstract surfaceWidth()I
		// .end method
		[Register("surfaceWidth", "()I", "GetSurfaceWidthHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe int SurfaceWidth();
		// .method public abstract swapBuffers()V
		// .end method
		[Register("swapBuffers", "()V", "GetSwapBuffersHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void SwapBuffers();
		// .method public abstract swapBuffers(J)V
		// .end method
		[Register("swapBuffers", "(J)V", "GetSwapBuffers_JHandler:Calmemex.Webrtc.IEglBaseInvoker, LorlaRio.Android")]
		unsafe void SwapBuffers(long p0);
	}
}
