using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='StatsObserver']"
	[Register ("calmemex/webrtc/StatsObserver", "", "Calmemex.Webrtc.IStatsObserverInvoker")]
	public interface IStatsObserver : IJavaObject, IDisposable, IJavaPeerable {
		// .method public abstract onComplete([Ltvi/webrtc/StatsReport;)V
		// .end method
		[Register ("onComplete", "([Ltvi/webrtc/StatsReport;)V", "GetOnComplete_arrayLtvi_webrtc_StatsReport_Handler:Calmemex.Webrtc.IStatsObserverInvoker, LorlaRio.Android")]
		unsafe void OnComplete (global::Calmemex.Webrtc.StatsReport[] p0);
	}
}
