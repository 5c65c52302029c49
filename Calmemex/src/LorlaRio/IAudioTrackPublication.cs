/*
 * Binds a Java publication type for audio tracks; it extends ITrackPublication with one getter
 * that returns the bound AudioTrack class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='AudioTrackPublication']"
	[Register("com/twilio/video/AudioTrackPublication", "", "LorlaRio.IAudioTrackPublicationInvoker")]
	public unsafe interface IAudioTrackPublication : ITrackPublication, IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// Register maps this getter to the Java method getAudioTrack, and to the handler on
		/// IAudioTrackPublicationInvoker that is used when Java calls a managed implementation.
		/// </summary>
		global::LorlaRio.AudioTrack AudioTrack {
			// .method public abstract getAudioTrack()Lcom/twilio/video/AudioTrack;
			// .end method
			[Register("getAudioTrack", "()Lcom/twilio/video/AudioTrack;", "GetGetAudioTrackHandler:LorlaRio.IAudioTrackPublicationInvoker, LorlaRio.Android")]
			get;
		}
	}
}
