/*
 * Turns Java listener callbacks about a local participant's track publications and network quality
 * into .NET events. Seven EventArgs classes each capture one callback's arguments unchanged.
 * IListenerImplementor is a Java-backed object that implements the listener interface; on each
 * callback it builds the matching EventArgs and passes it to whichever of its seven public handler
 * fields is set, always using a sender fixed at construction. A handler field left null turns its
 * callback into a no-op, and __IsEmpty reports when every field is null.
 */
using System;
using Android.Runtime;

namespace LorlaRio {
	public partial class LocalParticipant {
		public partial class AudioTrackPublicationFailedEventArgs : global::System.EventArgs
		{
			/// <summary>
			/// Holds the three arguments of one failed audio publication exactly as they arrived.
			/// P0, P1 and P2 follow the callback's parameter order: participant, track, exception.
			/// </summary>
			public AudioTrackPublicationFailedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrack p1, global::LorlaRio.TwilioException p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
			
			/// <summary>
			/// Each backing field is written only by the constructor and read only through a
			/// getter, so the args object cannot change after a handler receives it.
			/// </summary>
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalAudioTrack p1;
			public global::LorlaRio.LocalAudioTrack P1 {
				get { return p1; }
			}
			
			global::LorlaRio.TwilioException p2;
			public global::LorlaRio.TwilioException P2 {
				get { return p2; }
			}
		}
		
		public partial class AudioTrackPublishedEventArgs : global::System.EventArgs
		{
			/// <summary>
			/// Success case with two arguments, the participant and the resulting publication;
			/// there is no exception slot because the success callback carries none.
			/// </summary>
			public AudioTrackPublishedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrackPublication p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}
			
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalAudioTrackPublication p1;
			public global::LorlaRio.LocalAudioTrackPublication P1 {
				get { return p1; }
			}
		}
		
		public partial class DataTrackPublicationFailedEventArgs : global::System.EventArgs
		{
			/// <summary>
			/// Same shape as the audio failure args, with a data track in the P1 position instead
			/// of an audio track.
			/// </summary>
			public DataTrackPublicationFailedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrack p1, global::LorlaRio.TwilioException p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
			
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalDataTrack p1;
			public global::LorlaRio.LocalDataTrack P1 {
				get { return p1; }
			}
			
			global::LorlaRio.TwilioException p2;
			public global::LorlaRio.TwilioException P2 {
				get { return p2; }
			}
		}
		
		public partial class DataTrackPublishedEventArgs : global::System.EventArgs
		{
			public DataTrackPublishedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrackPublication p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}
			
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalDataTrackPublication p1;
			public global::LorlaRio.LocalDataTrackPublication P1 {
				get { return p1; }
			}
		}
		
		public partial class NetworkQualityLevelChangedEventArgs : global::System.EventArgs
		{
			/// <summary>
			/// Unlike the other args classes, the property names here come from the callback's
			/// named parameters, so handlers read LocalParticipant and NetworkQualityLevel rather
			/// than P0 and P1.
			/// </summary>
			public NetworkQualityLevelChangedEventArgs (global::LorlaRio.LocalParticipant localParticipant, global::LorlaRio.NetworkQualityLevel networkQualityLevel)
			{
				this.localParticipant = localParticipant;
				this.networkQualityLevel = networkQualityLevel;
			}
			
			global::LorlaRio.LocalParticipant localParticipant;
			public global::LorlaRio.LocalParticipant LocalParticipant {
				get { return localParticipant; }
			}
			
			global::LorlaRio.NetworkQualityLevel networkQualityLevel;
			public global::LorlaRio.NetworkQualityLevel NetworkQualityLevel {
				get { return networkQualityLevel; }
			}
		}
		
		public partial class VideoTrackPublicationFailedEventArgs : global::System.EventArgs
		{
			/// <summary>
			/// Same shape as the audio failure args, with a video track in P1.
			/// </summary>
			public VideoTrackPublicationFailedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrack p1, global::LorlaRio.TwilioException p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
			
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalVideoTrack p1;
			public global::LorlaRio.LocalVideoTrack P1 {
				get { return p1; }
			}
			
			global::LorlaRio.TwilioException p2;
			public global::LorlaRio.TwilioException P2 {
				get { return p2; }
			}
		}
		
		public partial class VideoTrackPublishedEventArgs : global::System.EventArgs
		{
			public VideoTrackPublishedEventArgs (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrackPublication p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}
			
			global::LorlaRio.LocalParticipant p0;
			public global::LorlaRio.LocalParticipant P0 {
				get { return p0; }
			}
			
			global::LorlaRio.LocalVideoTrackPublication p1;
			public global::LorlaRio.LocalVideoTrackPublication P1 {
				get { return p1; }
			}
		}
		[global::Android.Runtime.Register ("mono/com/twilio/video/LocalParticipant_ListenerImplementor")]
		internal sealed partial class IListenerImplementor : global::Java.Lang.Object, global::LorlaRio.LocalParticipant.IListener
		{

			/// <summary>
			/// Object passed as the sender of every raised event. It is set once in the
			/// constructor, so all events from one implementor report the same sender, whatever
			/// participant arrives in the first callback argument.
			/// </summary>
			object sender;

			/// <summary>
			/// StartCreateInstance creates an instance of the registered Java class through its
			/// no-argument constructor signature "()V". TransferLocalRef hands the returned local
			/// reference to this wrapper, which then owns it.
			/// </summary>
			public IListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/twilio/video/LocalParticipant_ListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				// FinishCreateInstance completes the two-step creation begun in the
				// base-constructor argument, using the handle this object now holds and the same
				// "()V" signature.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}
			
			public void OnAudioTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrack p1, global::LorlaRio.TwilioException p2)
			{
				// The field is copied to a local before the null test, so a handler cleared by
				// another thread between the test and the call cannot cause a
				// NullReferenceException. When no handler is set, the callback is dropped
				// silently.
				var __h = OnAudioTrackPublicationFailedHandler;
				if (__h != null)
					__h (sender, new AudioTrackPublicationFailedEventArgs (p0, p1, p2));
			}
			
			public void OnAudioTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrackPublication p1)
			{
				// A new args object is built on every callback, so a handler may keep it without
				// later callbacks overwriting it.
				var __h = OnAudioTrackPublishedHandler;
				if (__h != null)
					__h (sender, new AudioTrackPublishedEventArgs (p0, p1));
			}
			
			public void OnDataTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrack p1, global::LorlaRio.TwilioException p2)
			{
				var __h = OnDataTrackPublicationFailedHandler;
				if (__h != null)
					__h (sender, new DataTrackPublicationFailedEventArgs (p0, p1, p2));
			}
			
			public void OnDataTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrackPublication p1)
			{
				var __h = OnDataTrackPublishedHandler;
				if (__h != null)
					__h (sender, new DataTrackPublishedEventArgs (p0, p1));
			}
			
			/// <summary>
			/// The two Java arguments are forwarded under their own names, in the order the
			/// constructor of NetworkQualityLevelChangedEventArgs expects.
			/// </summary>
			public void OnNetworkQualityLevelChanged (global::LorlaRio.LocalParticipant localParticipant, global::LorlaRio.NetworkQualityLevel networkQualityLevel)
			{
				var __h = OnNetworkQualityLevelChangedHandler;
				if (__h != null)
					__h (sender, new NetworkQualityLevelChangedEventArgs (localParticipant, networkQualityLevel));
			}
			
			public void OnVideoTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrack p1, global::LorlaRio.TwilioException p2)
			{
				var __h = OnVideoTrackPublicationFailedHandler;
				if (__h != null)
					__h (sender, new VideoTrackPublicationFailedEventArgs (p0, p1, p2));
			}
			
			public void OnVideoTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrackPublication p1)
			{
				var __h = OnVideoTrackPublishedHandler;
				if (__h != null)
					__h (sender, new VideoTrackPublishedEventArgs (p0, p1));
			}
			
			/// <summary>
			/// These are public delegate fields rather than events, so code holding the implementor
			/// combines or removes handlers on them directly. Each field feeds only the one
			/// callback method of matching name above.
			/// </summary>
			public System.EventHandler<AudioTrackPublicationFailedEventArgs> OnAudioTrackPublicationFailedHandler;
			public System.EventHandler<AudioTrackPublishedEventArgs> OnAudioTrackPublishedHandler;
			public System.EventHandler<DataTrackPublicationFailedEventArgs> OnDataTrackPublicationFailedHandler;
			public System.EventHandler<DataTrackPublishedEventArgs> OnDataTrackPublishedHandler;
			public System.EventHandler<NetworkQualityLevelChangedEventArgs> OnNetworkQualityLevelChangedHandler;
			public System.EventHandler<VideoTrackPublicationFailedEventArgs> OnVideoTrackPublicationFailedHandler;
			public System.EventHandler<VideoTrackPublishedEventArgs> OnVideoTrackPublishedHandler;
		
			/// <summary>
			/// Returns true only when all seven handler fields are null, meaning no callback would
			/// reach managed code. A null value argument throws NullReferenceException because it
			/// is dereferenced without a check.
			/// </summary>
			internal static bool __IsEmpty (LocalParticipant.IListenerImplementor value)
			{
				return value.OnAudioTrackPublicationFailedHandler == null && value.OnAudioTrackPublishedHandler == null && value.OnDataTrackPublicationFailedHandler == null && value.OnDataTrackPublishedHandler == null && value.OnNetworkQualityLevelChangedHandler == null && value.OnVideoTrackPublicationFailedHandler == null && value.OnVideoTrackPublishedHandler == null;
			}
		}
	}
}
