using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc']/interface[@name='RTCStatsCollectorCallback']"
	[Register ("calmemex/webrtc/RTCStatsCollectorCallback", "", "Calmemex.Webrtc.IRTCStatsCollectorCallbackInvoker")]
	public unsafe interface IRTCStatsCollectorCallback : IJavaObject, IDisposable, IJavaPeerable {
		// .method public abstract onStatsDelivered(Ltvi/webrtc/RTCStatsReport;)V
		// .end method
		[Register ("onStatsDelivered", "(Ltvi/webrtc/RTCStatsReport;)V", "GetOnStatsDelivered_Ltvi_webrtc_RTCStatsReport_Handler:Calmemex.Webrtc.IRTCStatsCollectorCallbackInvoker, LorlaRio.Android")]
		unsafe void OnStatsDelivered (global::Calmemex.Webrtc.RTCStatsReport p0);
	}
}
