/*
 * Binds a Java publication type for data tracks; it adds to ITrackPublication one getter that
 * returns the bound DataTrack class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='DataTrackPublication']"
	[Register("com/twilio/video/DataTrackPublication", "", "LorlaRio.IDataTrackPublicationInvoker")]
	public unsafe interface IDataTrackPublication : ITrackPublication, IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Register maps this getter to the Java method getDataTrack, and to the handler on
		/// IDataTrackPublicationInvoker that is used for managed implementations.
		/// </summary>
		global::LorlaRio.DataTrack DataTrack {
			// .method public abstract getDataTrack()Lcom/twilio/video/DataTrack;
			// .end method
			[Register("getDataTrack", "()Lcom/twilio/video/DataTrack;", "GetGetDataTrackHandler:LorlaRio.IDataTrackPublicationInvoker, LorlaRio.Android")]
			get;
		}
	}
}
