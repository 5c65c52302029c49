/*
 * Wraps a Java local-participant object so managed code can read its identity, region, network
 * quality and track lists, publish and unpublish audio, data and video tracks, set encoding
 * parameters, and attach a listener. Each outgoing member builds an id string, puts its arguments
 * in a stack array, and calls through the shared peer-member table, sending a null managed
 * argument as a zero handle. It then converts the Java result and holds managed arguments alive
 * with GC.KeepAlive until the call ends. Each member is paired with a static connector that lazily
 * caches a delegate to an n_ method; through it, a call arriving from Java reaches the managed
 * virtual member, so subclass overrides answer. __CreateIListenerImplementor links the class to
 * the listener adapter by making itself the sender of that adapter's events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.video']/class[@name='LocalParticipant']"
	[global::Android.Runtime.Register ("com/twilio/video/LocalParticipant", DoNotGenerateAcw=true)]
	public partial class LocalParticipant : global::Java.Lang.Object, global::LorlaRio.IParticipant
	{
		/// <summary>
		/// A single table for the class, keyed on the Java class name and this managed type. Every
		/// getter and method below resolves its Java method through it by an id string made of the
		/// name, a dot and the JNI signature; for example, "getSid.()Ljava/lang/String;" is a
		/// method taking nothing and returning a String.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/video/LocalParticipant", typeof (LocalParticipant));

		/// <summary>
		/// Handle of the Java class, read from the peer table. Inside the nested IListenerInvoker,
		/// this name is hidden by that class's own per-instance class_ref field.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning the shared table makes the base class's member lookups resolve against this
		/// Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Same handle as class_ref, read through the peer table on each access.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping a Java object that already exists: no Java constructor runs, and
		/// transfer decides whether this wrapper takes over the given reference.
		/// </summary>
		protected LocalParticipant (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Static delegate cache for calls from Java into getAudioTracks; it is filled on first use
		/// by the connector below.
		/// </summary>
		static Delegate cb_getAudioTracks;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute of AudioTracks. Its Func takes the JNI
		/// environment and the target and returns a Java list handle.
		/// </summary>
		static Delegate GetGetAudioTracksHandler ()
		{
			if (cb_getAudioTracks == null)
				cb_getAudioTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAudioTracks);
			return cb_getAudioTracks;
		}

		/// <summary>
		/// Gets the managed peer of the Java object without taking its reference and reads the
		/// virtual AudioTracks, so a subclass override answers. The resulting list is converted to
		/// a new local reference that becomes Java's return value.
		/// </summary>
		static IntPtr n_GetAudioTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.IAudioTrackPublication>.ToLocalJniHandle (__this.AudioTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each read calls Java again; nothing is cached on the managed side.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.IAudioTrackPublication> AudioTracks {
			[Register ("getAudioTracks", "()Ljava/util/List;", "GetGetAudioTracksHandler")]
			get {
				const string __id = "getAudioTracks.()Ljava/util/List;";

				// The null argument array matches the empty parameter list in
				// "()Ljava/util/List;". The call returns a reference to the Java list.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle with TransferLocalRef wraps the Java list as an IList and takes
				// over the local reference, so no separate delete follows.
				return global::Android.Runtime.JavaList<global::LorlaRio.IAudioTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache and connector for the data-track list, following the same pattern as the
		/// audio list.
		/// </summary>
		static Delegate cb_getDataTracks;
#pragma warning disable 0169
		static Delegate GetGetDataTracksHandler ()
		{
			if (cb_getDataTracks == null)
				cb_getDataTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDataTracks);
			return cb_getDataTracks;
		}

		static IntPtr n_GetDataTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.IDataTrackPublication>.ToLocalJniHandle (__this.DataTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same call pattern as AudioTracks, typed with the data-track publication interface.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.IDataTrackPublication> DataTracks {
			[Register ("getDataTracks", "()Ljava/util/List;", "GetGetDataTracksHandler")]
			get {
				const string __id = "getDataTracks.()Ljava/util/List;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::LorlaRio.IDataTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getIdentity;
#pragma warning disable 0169
		static Delegate GetGetIdentityHandler ()
		{
			if (cb_getIdentity == null)
				cb_getIdentity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIdentity);
			return cb_getIdentity;
		}

		/// <summary>
		/// JNIEnv.NewString copies the managed identity into a new Java string that Java receives
		/// as the return value.
		/// </summary>
		static IntPtr n_GetIdentity (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Identity);
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads getIdentity on every access; the result is not stored.
		/// </summary>
		public virtual unsafe string Identity {
			[Register ("getIdentity", "()Ljava/lang/String;", "GetGetIdentityHandler")]
			get {
				const string __id = "getIdentity.()Ljava/lang/String;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and, because of
				// TransferLocalRef, releases the local reference afterwards.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getLocalAudioTracks;
#pragma warning disable 0169
		static Delegate GetGetLocalAudioTracksHandler ()
		{
			if (cb_getLocalAudioTracks == null)
				cb_getLocalAudioTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLocalAudioTracks);
			return cb_getLocalAudioTracks;
		}

		/// <summary>
		/// Inbound path for the concrete local audio publications. The list is built from the
		/// virtual LocalAudioTracks, not from AudioTracks.
		/// </summary>
		static IntPtr n_GetLocalAudioTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.LocalAudioTrackPublication>.ToLocalJniHandle (__this.LocalAudioTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// The element type here is the concrete local publication class, while AudioTracks returns
		/// the interface type. Each comes from its own Java getter.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.LocalAudioTrackPublication> LocalAudioTracks {
			[Register ("getLocalAudioTracks", "()Ljava/util/List;", "GetGetLocalAudioTracksHandler")]
			get {
				const string __id = "getLocalAudioTracks.()Ljava/util/List;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The wrapper takes over the returned local reference in the same way as in
				// AudioTracks.
				return global::Android.Runtime.JavaList<global::LorlaRio.LocalAudioTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getLocalDataTracks;
#pragma warning disable 0169
		static Delegate GetGetLocalDataTracksHandler ()
		{
			if (cb_getLocalDataTracks == null)
				cb_getLocalDataTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLocalDataTracks);
			return cb_getLocalDataTracks;
		}

		/// <summary>
		/// Inbound path for the concrete local data publications, built from the virtual
		/// LocalDataTracks.
		/// </summary>
		static IntPtr n_GetLocalDataTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.LocalDataTrackPublication>.ToLocalJniHandle (__this.LocalDataTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same pattern as LocalAudioTracks, for data publications.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.LocalDataTrackPublication> LocalDataTracks {
			[Register ("getLocalDataTracks", "()Ljava/util/List;", "GetGetLocalDataTracksHandler")]
			get {
				const string __id = "getLocalDataTracks.()Ljava/util/List;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::LorlaRio.LocalDataTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getLocalVideoTracks;
#pragma warning disable 0169
		static Delegate GetGetLocalVideoTracksHandler ()
		{
			if (cb_getLocalVideoTracks == null)
				cb_getLocalVideoTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLocalVideoTracks);
			return cb_getLocalVideoTracks;
		}

		/// <summary>
		/// Inbound path for the concrete local video publications, built from the virtual
		/// LocalVideoTracks.
		/// </summary>
		static IntPtr n_GetLocalVideoTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.LocalVideoTrackPublication>.ToLocalJniHandle (__this.LocalVideoTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same pattern as LocalAudioTracks, for video publications.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.LocalVideoTrackPublication> LocalVideoTracks {
			[Register ("getLocalVideoTracks", "()Ljava/util/List;", "GetGetLocalVideoTracksHandler")]
			get {
				const string __id = "getLocalVideoTracks.()Ljava/util/List;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::LorlaRio.LocalVideoTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getNetworkQualityLevel;
#pragma warning disable 0169
		static Delegate GetGetNetworkQualityLevelHandler ()
		{
			if (cb_getNetworkQualityLevel == null)
				cb_getNetworkQualityLevel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetNetworkQualityLevel);
			return cb_getNetworkQualityLevel;
		}

		/// <summary>
		/// Reads the virtual NetworkQualityLevel and returns a new local reference to that value's
		/// Java object for Java to receive.
		/// </summary>
		static IntPtr n_GetNetworkQualityLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.NetworkQualityLevel);
		}
#pragma warning restore 0169

		/// <summary>
		/// The return type in the signature is a Java object,
		/// "Lcom/twilio/video/NetworkQualityLevel;", not a primitive.
		/// </summary>
		public virtual unsafe global::LorlaRio.NetworkQualityLevel NetworkQualityLevel {
			[Register ("getNetworkQualityLevel", "()Lcom/twilio/video/NetworkQualityLevel;", "GetGetNetworkQualityLevelHandler")]
			get {
				const string __id = "getNetworkQualityLevel.()Lcom/twilio/video/NetworkQualityLevel;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetObject returns the level's managed wrapper and takes over the local
				// reference.
				return global::Java.Lang.Object.GetObject<global::LorlaRio.NetworkQualityLevel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getSid;
#pragma warning disable 0169
		static Delegate GetGetSidHandler ()
		{
			if (cb_getSid == null)
				cb_getSid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSid);
			return cb_getSid;
		}

		/// <summary>
		/// Same inbound string conversion as for the identity, applied to Sid.
		/// </summary>
		static IntPtr n_GetSid (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Sid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads getSid through the peer table on each access.
		/// </summary>
		public virtual unsafe string Sid {
			[Register ("getSid", "()Ljava/lang/String;", "GetGetSidHandler")]
			get {
				const string __id = "getSid.()Ljava/lang/String;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Copies the Java string into a managed string and releases the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getSignalingRegion;
#pragma warning disable 0169
		static Delegate GetGetSignalingRegionHandler ()
		{
			if (cb_getSignalingRegion == null)
				cb_getSignalingRegion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSignalingRegion);
			return cb_getSignalingRegion;
		}

		/// <summary>
		/// Same inbound string conversion, applied to SignalingRegion.
		/// </summary>
		static IntPtr n_GetSignalingRegion (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SignalingRegion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads getSignalingRegion on each access, with the same string conversion as Sid.
		/// </summary>
		public virtual unsafe string SignalingRegion {
			[Register ("getSignalingRegion", "()Ljava/lang/String;", "GetGetSignalingRegionHandler")]
			get {
				const string __id = "getSignalingRegion.()Ljava/lang/String;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getVideoTracks;
#pragma warning disable 0169
		static Delegate GetGetVideoTracksHandler ()
		{
			if (cb_getVideoTracks == null)
				cb_getVideoTracks = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVideoTracks);
			return cb_getVideoTracks;
		}

		/// <summary>
		/// Inbound path for the video list, built from the virtual VideoTracks and returned as a
		/// new local reference.
		/// </summary>
		static IntPtr n_GetVideoTracks (IntPtr jnienv, IntPtr native__this)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::LorlaRio.IVideoTrackPublication>.ToLocalJniHandle (__this.VideoTracks);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same pattern as AudioTracks, typed with the video-track publication interface.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::LorlaRio.IVideoTrackPublication> VideoTracks {
			[Register ("getVideoTracks", "()Ljava/util/List;", "GetGetVideoTracksHandler")]
			get {
				const string __id = "getVideoTracks.()Ljava/util/List;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::LorlaRio.IVideoTrackPublication>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for Java-side calls of publishTrack with one audio track; each overload
		/// below has its own cache because each signature differs.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_;
#pragma warning disable 0169
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalAudioTrack_Handler ()
		{
			// The Func<IntPtr, IntPtr, IntPtr, bool> takes the environment, the target and the
			// track; its bool goes back to Java as the Z return in "(…)Z".
			if (cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalAudioTrack_);
			return cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_;
		}

		/// <summary>
		/// Wraps the target and the track without taking their references, then calls the virtual
		/// PublishTrack overload that matches the Java signature.
		/// </summary>
		static bool n_PublishTrack_Lcom_twilio_video_LocalAudioTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localAudioTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalAudioTrack localAudioTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalAudioTrack> (native_localAudioTrack, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localAudioTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java publishTrack for an audio track and returns its bool result unchanged. A null
		/// track is not rejected here; it is sent to Java as a null reference.
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalAudioTrack;)Z", "GetPublishTrack_Lcom_twilio_video_LocalAudioTrack_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalAudioTrack localAudioTrack)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalAudioTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				// A null managed argument becomes IntPtr.Zero; otherwise the handle of the
				// Java-backed track is passed.
				__args [0] = new JniArgumentValue ((localAudioTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localAudioTrack).Handle);
				// InvokeVirtualBooleanMethod resolves the method by the id string and returns
				// Java's boolean directly, with no conversion step.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				// Runs whether the call returns or throws. It keeps the track wrapper reachable
				// until the JNI call has finished, so a collection during the call cannot finalize
				// the wrapper while its handle is still in use.
				GC.KeepAlive (localAudioTrack);
			}
		}

		/// <summary>
		/// Delegate cache for the two-argument audio overload that also takes publication options.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
#pragma warning disable 0169
		/// <summary>
		/// The Func has four IntPtr inputs (environment, target, track, options) and a bool result.
		/// </summary>
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler ()
		{
			if (cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_);
			return cb_publishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
		}

		/// <summary>
		/// Both Java arguments are wrapped with DoNotTransfer before the matching virtual overload
		/// is called.
		/// </summary>
		static bool n_PublishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localAudioTrack, IntPtr native_localTrackPublicationOptions)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalAudioTrack localAudioTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalAudioTrack> (native_localAudioTrack, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalTrackPublicationOptions> (native_localTrackPublicationOptions, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localAudioTrack, localTrackPublicationOptions);
		}
#pragma warning restore 0169

		/// <summary>
		/// Two-argument overload. Either argument may be null and is then sent as a zero handle,
		/// and both wrappers are kept alive through the call.
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalAudioTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z", "GetPublishTrack_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalAudioTrack localAudioTrack, global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalAudioTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z";
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((localAudioTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localAudioTrack).Handle);
				__args [1] = new JniArgumentValue ((localTrackPublicationOptions == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localTrackPublicationOptions).Handle);
				// The id string selects this overload by its full signature, so it cannot be
				// confused with the one-argument form that has the same name.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localAudioTrack);
				GC.KeepAlive (localTrackPublicationOptions);
			}
		}

		/// <summary>
		/// Delegate cache and connector for publishing a data track without options.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalDataTrack_;
#pragma warning disable 0169
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalDataTrack_Handler ()
		{
			if (cb_publishTrack_Lcom_twilio_video_LocalDataTrack_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalDataTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalDataTrack_);
			return cb_publishTrack_Lcom_twilio_video_LocalDataTrack_;
		}

		/// <summary>
		/// Wraps the data track, then routes to the virtual PublishTrack(LocalDataTrack).
		/// </summary>
		static bool n_PublishTrack_Lcom_twilio_video_LocalDataTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localDataTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalDataTrack localDataTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalDataTrack> (native_localDataTrack, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localDataTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same null handling, call and KeepAlive as the audio overload; only the track type in the
		/// signature differs.
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalDataTrack;)Z", "GetPublishTrack_Lcom_twilio_video_LocalDataTrack_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalDataTrack localDataTrack)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalDataTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((localDataTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localDataTrack).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localDataTrack);
			}
		}

		/// <summary>
		/// Delegate cache for the data-track overload that takes options.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
#pragma warning disable 0169
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler ()
		{
			if (cb_publishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_);
			return cb_publishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
		}

		static bool n_PublishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localDataTrack, IntPtr native_localTrackPublicationOptions)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalDataTrack localDataTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalDataTrack> (native_localDataTrack, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalTrackPublicationOptions> (native_localTrackPublicationOptions, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localDataTrack, localTrackPublicationOptions);
		}
#pragma warning restore 0169

		/// <summary>
		/// Data-track publication with options: two handles, each zero when null, and Java's bool
		/// returned unchanged.
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalDataTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z", "GetPublishTrack_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalDataTrack localDataTrack, global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalDataTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z";
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((localDataTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localDataTrack).Handle);
				__args [1] = new JniArgumentValue ((localTrackPublicationOptions == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localTrackPublicationOptions).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localDataTrack);
				GC.KeepAlive (localTrackPublicationOptions);
			}
		}

		/// <summary>
		/// Delegate cache and connector for publishing a video track without options.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_;
#pragma warning disable 0169
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalVideoTrack_Handler ()
		{
			if (cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalVideoTrack_);
			return cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_;
		}

		static bool n_PublishTrack_Lcom_twilio_video_LocalVideoTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localVideoTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalVideoTrack localVideoTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalVideoTrack> (native_localVideoTrack, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localVideoTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Video counterpart of the one-argument audio overload, selected by
		/// "(Lcom/twilio/video/LocalVideoTrack;)Z".
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalVideoTrack;)Z", "GetPublishTrack_Lcom_twilio_video_LocalVideoTrack_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalVideoTrack localVideoTrack)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalVideoTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((localVideoTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localVideoTrack).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localVideoTrack);
			}
		}

		/// <summary>
		/// Delegate cache for the video-track overload that takes options.
		/// </summary>
		static Delegate cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
#pragma warning disable 0169
		static Delegate GetPublishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler ()
		{
			if (cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ == null)
				cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_PublishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_);
			return cb_publishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_;
		}

		static bool n_PublishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localVideoTrack, IntPtr native_localTrackPublicationOptions)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalVideoTrack localVideoTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalVideoTrack> (native_localVideoTrack, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalTrackPublicationOptions> (native_localTrackPublicationOptions, JniHandleOwnership.DoNotTransfer);
			return __this.PublishTrack (localVideoTrack, localTrackPublicationOptions);
		}
#pragma warning restore 0169

		/// <summary>
		/// Video publication with options. Both wrappers stay reachable until Java returns.
		/// </summary>
		[Register ("publishTrack", "(Lcom/twilio/video/LocalVideoTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z", "GetPublishTrack_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_LocalTrackPublicationOptions_Handler")]
		public virtual unsafe bool PublishTrack (global::LorlaRio.LocalVideoTrack localVideoTrack, global::LorlaRio.LocalTrackPublicationOptions localTrackPublicationOptions)
		{
			const string __id = "publishTrack.(Lcom/twilio/video/LocalVideoTrack;Lcom/twilio/video/LocalTrackPublicationOptions;)Z";
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((localVideoTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localVideoTrack).Handle);
				__args [1] = new JniArgumentValue ((localTrackPublicationOptions == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localTrackPublicationOptions).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localVideoTrack);
				GC.KeepAlive (localTrackPublicationOptions);
			}
		}

		/// <summary>
		/// Delegate cache for setEncodingParameters; its Action has no return value to pass back to
		/// Java.
		/// </summary>
		static Delegate cb_setEncodingParameters_Lcom_twilio_video_EncodingParameters_;
#pragma warning disable 0169
		static Delegate GetSetEncodingParameters_Lcom_twilio_video_EncodingParameters_Handler ()
		{
			if (cb_setEncodingParameters_Lcom_twilio_video_EncodingParameters_ == null)
				cb_setEncodingParameters_Lcom_twilio_video_EncodingParameters_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetEncodingParameters_Lcom_twilio_video_EncodingParameters_);
			return cb_setEncodingParameters_Lcom_twilio_video_EncodingParameters_;
		}

		/// <summary>
		/// Wraps the parameters object, then calls the virtual SetEncodingParameters.
		/// </summary>
		static void n_SetEncodingParameters_Lcom_twilio_video_EncodingParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_encodingParameters)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.EncodingParameters encodingParameters = global::Java.Lang.Object.GetObject<global::LorlaRio.EncodingParameters> (native_encodingParameters, JniHandleOwnership.DoNotTransfer);
			__this.SetEncodingParameters (encodingParameters);
		}
#pragma warning restore 0169

		/// <summary>
		/// Void Java call whose argument is a Java object; a null argument is sent as a zero
		/// handle.
		/// </summary>
		[Register ("setEncodingParameters", "(Lcom/twilio/video/EncodingParameters;)V", "GetSetEncodingParameters_Lcom_twilio_video_EncodingParameters_Handler")]
		public virtual unsafe void SetEncodingParameters (global::LorlaRio.EncodingParameters encodingParameters)
		{
			const string __id = "setEncodingParameters.(Lcom/twilio/video/EncodingParameters;)V";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((encodingParameters == null) ? IntPtr.Zero : ((global::Java.Lang.Object) encodingParameters).Handle);
				// InvokeVirtualVoidMethod is used because the signature ends in V; nothing is
				// converted back.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (encodingParameters);
			}
		}

		/// <summary>
		/// Delegate cache for setListener calls arriving from Java.
		/// </summary>
		static Delegate cb_setListener_Lcom_twilio_video_LocalParticipant_Listener_;
#pragma warning disable 0169
		static Delegate GetSetListener_Lcom_twilio_video_LocalParticipant_Listener_Handler ()
		{
			if (cb_setListener_Lcom_twilio_video_LocalParticipant_Listener_ == null)
				cb_setListener_Lcom_twilio_video_LocalParticipant_Listener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_twilio_video_LocalParticipant_Listener_);
			return cb_setListener_Lcom_twilio_video_LocalParticipant_Listener_;
		}

		static void n_SetListener_Lcom_twilio_video_LocalParticipant_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming listener reference is resolved as the interface type, without taking
			// over the reference.
			global::LorlaRio.LocalParticipant.IListener listener = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// The cast to Java.Lang.Object means a non-null listener must be a Java-backed object. An
		/// object that implements the interface without deriving from Java.Lang.Object throws
		/// InvalidCastException here, before Java is called.
		/// </summary>
		[Register ("setListener", "(Lcom/twilio/video/LocalParticipant$Listener;)V", "GetSetListener_Lcom_twilio_video_LocalParticipant_Listener_Handler")]
		public virtual unsafe void SetListener (global::LorlaRio.LocalParticipant.IListener listener)
		{
			const string __id = "setListener.(Lcom/twilio/video/LocalParticipant$Listener;)V";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// KeepAlive covers only the duration of this call.
				GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// Delegate cache for unpublishing an audio track.
		/// </summary>
		static Delegate cb_unpublishTrack_Lcom_twilio_video_LocalAudioTrack_;
#pragma warning disable 0169
		static Delegate GetUnpublishTrack_Lcom_twilio_video_LocalAudioTrack_Handler ()
		{
			if (cb_unpublishTrack_Lcom_twilio_video_LocalAudioTrack_ == null)
				cb_unpublishTrack_Lcom_twilio_video_LocalAudioTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnpublishTrack_Lcom_twilio_video_LocalAudioTrack_);
			return cb_unpublishTrack_Lcom_twilio_video_LocalAudioTrack_;
		}

		/// <summary>
		/// Wraps the audio track without taking its reference, then calls the virtual
		/// UnpublishTrack overload.
		/// </summary>
		static bool n_UnpublishTrack_Lcom_twilio_video_LocalAudioTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localAudioTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalAudioTrack localAudioTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalAudioTrack> (native_localAudioTrack, JniHandleOwnership.DoNotTransfer);
			return __this.UnpublishTrack (localAudioTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java unpublishTrack for an audio track and returns its bool. Null handling and
		/// KeepAlive match the publish methods.
		/// </summary>
		[Register ("unpublishTrack", "(Lcom/twilio/video/LocalAudioTrack;)Z", "GetUnpublishTrack_Lcom_twilio_video_LocalAudioTrack_Handler")]
		public virtual unsafe bool UnpublishTrack (global::LorlaRio.LocalAudioTrack localAudioTrack)
		{
			const string __id = "unpublishTrack.(Lcom/twilio/video/LocalAudioTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((localAudioTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localAudioTrack).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localAudioTrack);
			}
		}

		/// <summary>
		/// Delegate cache for unpublishing a data track.
		/// </summary>
		static Delegate cb_unpublishTrack_Lcom_twilio_video_LocalDataTrack_;
#pragma warning disable 0169
		static Delegate GetUnpublishTrack_Lcom_twilio_video_LocalDataTrack_Handler ()
		{
			if (cb_unpublishTrack_Lcom_twilio_video_LocalDataTrack_ == null)
				cb_unpublishTrack_Lcom_twilio_video_LocalDataTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnpublishTrack_Lcom_twilio_video_LocalDataTrack_);
			return cb_unpublishTrack_Lcom_twilio_video_LocalDataTrack_;
		}

		static bool n_UnpublishTrack_Lcom_twilio_video_LocalDataTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localDataTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalDataTrack localDataTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalDataTrack> (native_localDataTrack, JniHandleOwnership.DoNotTransfer);
			return __this.UnpublishTrack (localDataTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Data-track counterpart, selected by "(Lcom/twilio/video/LocalDataTrack;)Z".
		/// </summary>
		[Register ("unpublishTrack", "(Lcom/twilio/video/LocalDataTrack;)Z", "GetUnpublishTrack_Lcom_twilio_video_LocalDataTrack_Handler")]
		public virtual unsafe bool UnpublishTrack (global::LorlaRio.LocalDataTrack localDataTrack)
		{
			const string __id = "unpublishTrack.(Lcom/twilio/video/LocalDataTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((localDataTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localDataTrack).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localDataTrack);
			}
		}

		/// <summary>
		/// Delegate cache for unpublishing a video track.
		/// </summary>
		static Delegate cb_unpublishTrack_Lcom_twilio_video_LocalVideoTrack_;
#pragma warning disable 0169
		static Delegate GetUnpublishTrack_Lcom_twilio_video_LocalVideoTrack_Handler ()
		{
			if (cb_unpublishTrack_Lcom_twilio_video_LocalVideoTrack_ == null)
				cb_unpublishTrack_Lcom_twilio_video_LocalVideoTrack_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_UnpublishTrack_Lcom_twilio_video_LocalVideoTrack_);
			return cb_unpublishTrack_Lcom_twilio_video_LocalVideoTrack_;
		}

		static bool n_UnpublishTrack_Lcom_twilio_video_LocalVideoTrack_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localVideoTrack)
		{
			global::LorlaRio.LocalParticipant __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::LorlaRio.LocalVideoTrack localVideoTrack = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalVideoTrack> (native_localVideoTrack, JniHandleOwnership.DoNotTransfer);
			return __this.UnpublishTrack (localVideoTrack);
		}
#pragma warning restore 0169

		/// <summary>
		/// Video-track counterpart; the result is Java's bool, passed through unchanged.
		/// </summary>
		[Register ("unpublishTrack", "(Lcom/twilio/video/LocalVideoTrack;)Z", "GetUnpublishTrack_Lcom_twilio_video_LocalVideoTrack_Handler")]
		public virtual unsafe bool UnpublishTrack (global::LorlaRio.LocalVideoTrack localVideoTrack)
		{
			const string __id = "unpublishTrack.(Lcom/twilio/video/LocalVideoTrack;)Z";
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((localVideoTrack == null) ? IntPtr.Zero : ((global::Java.Lang.Object) localVideoTrack).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (localVideoTrack);
			}
		}

		/// <summary>
		/// Makes a listener adapter whose events always carry this participant as their sender.
		/// Creating it here does not pass it to SetListener.
		/// </summary>
		private global::LorlaRio.LocalParticipant.IListenerImplementor __CreateIListenerImplementor ()
		{
			return new global::LorlaRio.LocalParticipant.IListenerImplementor (this);
		}
	}
}
