/*
 * Lets managed code hold and call a Java object that implements the local-participant listener
 * interface, and routes Java's calls on that interface into managed implementations. The
 * constructor first checks that the handle's class implements the interface. It then keeps a
 * global reference to the object's concrete class, which the seven outgoing methods use to look up
 * and cache their JNI method IDs before calling through JNIEnv.CallVoidMethod. For the inbound
 * direction, each static Get…Handler lazily builds and caches a delegate to an n_ method; that
 * method converts the raw JNI pointers to managed wrappers and calls the same-named interface
 * method on the target. Dispose releases the global class reference.
 */
using System;
using Android.Runtime;

namespace LorlaRio
{
	public partial class LocalParticipant	{
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.video']/interface[@name='LocalParticipant.Listener']"
		[Register ("com/twilio/video/LocalParticipant$Listener", DoNotGenerateAcw=true)]
		internal partial class IListenerInvoker : global::Java.Lang.Object, global::LorlaRio.LocalParticipant.IListener {

			/// <summary>
			/// Peer-member table keyed on the Java interface name. It supplies java_class_ref for
			/// the instance check in Validate and the managed type reported by ThresholdType.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/twilio/video/LocalParticipant$Listener", typeof (IListenerInvoker));

			/// <summary>
			/// Handle of the interface class itself, not of any implementing class. In this class
			/// it is read only by Validate's instance test.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Returns the concrete class of the wrapped object, captured in the constructor,
			/// rather than the interface class that _members describes.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's runtime class. It is zero before the
			/// constructor body runs and again after Dispose, and every method-ID lookup below is
			/// made against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed wrapper for a handle, typed as the interface. The transfer
			/// argument says whether the caller's reference is taken over (TransferLocalRef) or
			/// left with the caller (DoNotTransfer).
			/// </summary>
			public static new global::LorlaRio.LocalParticipant.IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor argument, so a handle whose object does not
			/// implement the interface is rejected before the base constructor sees it. The
			/// rejection is an InvalidCastException whose message names the object's actual Java
			/// class and the expected interface.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.twilio.video.LocalParticipant.Listener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// The global reference is deleted only while non-zero and is then zeroed, so a
				// second Dispose call does not delete it twice. The base class does its own
				// cleanup afterwards.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that is valid only in the current JNI
				// frame. It is promoted to a global reference so that later calls, on any thread,
				// can look up method IDs against it. The local reference is deleted at once so
				// that each construction leaves no local reference behind.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Static cache for the inbound delegate. It is null until first requested and is then
			/// reused for every call on every instance.
			/// </summary>
			static Delegate cb_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_;
#pragma warning disable 0169
			/// <summary>
			/// Creates the delegate on first request and stores it in the static field, which keeps
			/// it reachable for the life of the type. The Action takes five IntPtr values: the JNI
			/// environment, the target object, and the three Java arguments (participant, track,
			/// exception).
			/// </summary>
			static Delegate GetOnAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_Handler ()
			{
				if (cb_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_ == null)
					cb_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_);
				return cb_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_;
			}

			/// <summary>
			/// Inbound path for a failed audio publication. The target and each argument are
			/// wrapped with DoNotTransfer because those references belong to the calling Java
			/// frame. The interface method is then called; when the target is an
			/// IListenerImplementor, this raises its OnAudioTrackPublicationFailedHandler.
			/// </summary>
			static void n_OnAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalAudioTrack p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalAudioTrack> (native_p1, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.TwilioException p2 = global::Java.Lang.Object.GetObject<global::LorlaRio.TwilioException> (native_p2, JniHandleOwnership.DoNotTransfer);
				__this.OnAudioTrackPublicationFailed (p0, p1, p2);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cache of the method ID, looked up against class_ref, the concrete class
			/// of this particular object, so instances do not share it. Zero means the ID has not
			/// been looked up yet.
			/// </summary>
			IntPtr id_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_;
			/// <summary>
			/// Outgoing call to the wrapped Java listener. The ID is resolved lazily on first use,
			/// and the three arguments are placed in a stack array in the order of the JNI
			/// signature.
			/// </summary>
			public unsafe void OnAudioTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrack p1, global::LorlaRio.TwilioException p2)
			{
				if (id_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_ == IntPtr.Zero)
					id_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_ = JNIEnv.GetMethodID (class_ref, "onAudioTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalAudioTrack;Lcom/twilio/video/TwilioException;)V");
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				// The call is made synchronously on the wrapped object's handle; any Java-side
				// effect happens before this method returns.
				JNIEnv.CallVoidMethod  (Handle, id_onAudioTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrack_Lcom_twilio_video_TwilioException_, __args);
			}

			/// <summary>
			/// Static inbound delegate cache for the success callback; it is filled the first time
			/// the connector below runs.
			/// </summary>
			static Delegate cb_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_;
#pragma warning disable 0169
			/// <summary>
			/// Two Java arguments give a four-IntPtr Action: environment, target, participant and
			/// publication.
			/// </summary>
			static Delegate GetOnAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_Handler ()
			{
				if (cb_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_ == null)
					cb_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_);
				return cb_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_;
			}

			/// <summary>
			/// Converts the participant and the audio publication to their managed wrappers without
			/// taking their references, then dispatches to the target's OnAudioTrackPublished.
			/// </summary>
			static void n_OnAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalAudioTrackPublication p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalAudioTrackPublication> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnAudioTrackPublished (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached per instance for the same reason as the failure method's ID: the lookup
			/// depends on this object's class_ref.
			/// </summary>
			IntPtr id_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_;
			public unsafe void OnAudioTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalAudioTrackPublication p1)
			{
				if (id_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_ == IntPtr.Zero)
					id_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_ = JNIEnv.GetMethodID (class_ref, "onAudioTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalAudioTrackPublication;)V");
				// A two-slot stack array matches the two reference parameters of the "(…;…;)V"
				// signature.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod  (Handle, id_onAudioTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalAudioTrackPublication_, __args);
			}

			/// <summary>
			/// Inbound delegate cache for the data-track failure callback, filled lazily like the
			/// audio one.
			/// </summary>
			static Delegate cb_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_;
#pragma warning disable 0169
			/// <summary>
			/// The five-IntPtr Action mirrors the audio failure case, with a data track as the
			/// second Java argument.
			/// </summary>
			static Delegate GetOnDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_Handler ()
			{
				if (cb_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_ == null)
					cb_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_);
				return cb_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_;
			}

			/// <summary>
			/// Wraps the participant, the data track and the exception with DoNotTransfer, then
			/// calls OnDataTrackPublicationFailed on the managed target.
			/// </summary>
			static void n_OnDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalDataTrack p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalDataTrack> (native_p1, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.TwilioException p2 = global::Java.Lang.Object.GetObject<global::LorlaRio.TwilioException> (native_p2, JniHandleOwnership.DoNotTransfer);
				__this.OnDataTrackPublicationFailed (p0, p1, p2);
			}
#pragma warning restore 0169

			IntPtr id_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_;
			/// <summary>
			/// Resolves onDataTrackPublicationFailed once per instance, then passes three JValues
			/// in signature order to the wrapped Java object.
			/// </summary>
			public unsafe void OnDataTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrack p1, global::LorlaRio.TwilioException p2)
			{
				if (id_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_ == IntPtr.Zero)
					id_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_ = JNIEnv.GetMethodID (class_ref, "onDataTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalDataTrack;Lcom/twilio/video/TwilioException;)V");
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod  (Handle, id_onDataTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrack_Lcom_twilio_video_TwilioException_, __args);
			}

			/// <summary>
			/// Inbound delegate cache for the data-track success callback.
			/// </summary>
			static Delegate cb_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_;
#pragma warning disable 0169
			static Delegate GetOnDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_Handler ()
			{
				if (cb_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_ == null)
					cb_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_);
				return cb_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_;
			}

			/// <summary>
			/// Wraps the participant and the data publication, then dispatches to the target's
			/// OnDataTrackPublished.
			/// </summary>
			static void n_OnDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalDataTrackPublication p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalDataTrackPublication> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnDataTrackPublished (p0, p1);
			}
#pragma warning restore 0169

			IntPtr id_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_;
			/// <summary>
			/// Outgoing success call: two JValues, with the method ID resolved once on this
			/// object's concrete class.
			/// </summary>
			public unsafe void OnDataTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalDataTrackPublication p1)
			{
				if (id_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_ == IntPtr.Zero)
					id_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_ = JNIEnv.GetMethodID (class_ref, "onDataTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalDataTrackPublication;)V");
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod  (Handle, id_onDataTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalDataTrackPublication_, __args);
			}

			/// <summary>
			/// Inbound delegate cache for network-quality changes.
			/// </summary>
			static Delegate cb_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_;
#pragma warning disable 0169
			static Delegate GetOnNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_Handler ()
			{
				if (cb_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_ == null)
					cb_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_);
				return cb_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_;
			}

			/// <summary>
			/// The quality level arrives as a Java object reference rather than a number, so it is
			/// wrapped through GetObject in the same way as the participant.
			/// </summary>
			static void n_OnNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_localParticipant, IntPtr native_networkQualityLevel)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant localParticipant = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_localParticipant, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.NetworkQualityLevel networkQualityLevel = global::Java.Lang.Object.GetObject<global::LorlaRio.NetworkQualityLevel> (native_networkQualityLevel, JniHandleOwnership.DoNotTransfer);
				__this.OnNetworkQualityLevelChanged (localParticipant, networkQualityLevel);
			}
#pragma warning restore 0169

			IntPtr id_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_;
			/// <summary>
			/// Sends the participant and the quality level object to the wrapped Java listener
			/// after lazily resolving the method ID.
			/// </summary>
			public unsafe void OnNetworkQualityLevelChanged (global::LorlaRio.LocalParticipant localParticipant, global::LorlaRio.NetworkQualityLevel networkQualityLevel)
			{
				if (id_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_ == IntPtr.Zero)
					id_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_ = JNIEnv.GetMethodID (class_ref, "onNetworkQualityLevelChanged", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/NetworkQualityLevel;)V");
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (localParticipant);
				__args [1] = new JValue (networkQualityLevel);
				JNIEnv.CallVoidMethod  (Handle, id_onNetworkQualityLevelChanged_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_NetworkQualityLevel_, __args);
			}

			/// <summary>
			/// Inbound delegate cache for the video-track failure callback.
			/// </summary>
			static Delegate cb_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_;
#pragma warning disable 0169
			static Delegate GetOnVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_Handler ()
			{
				if (cb_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_ == null)
					cb_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_);
				return cb_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_;
			}

			/// <summary>
			/// Wraps the participant, the video track and the exception without taking their
			/// references, then calls OnVideoTrackPublicationFailed on the target.
			/// </summary>
			static void n_OnVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalVideoTrack p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalVideoTrack> (native_p1, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.TwilioException p2 = global::Java.Lang.Object.GetObject<global::LorlaRio.TwilioException> (native_p2, JniHandleOwnership.DoNotTransfer);
				__this.OnVideoTrackPublicationFailed (p0, p1, p2);
			}
#pragma warning restore 0169

			IntPtr id_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_;
			/// <summary>
			/// Outgoing failure call for video: three JValues in signature order and a per-instance
			/// method ID.
			/// </summary>
			public unsafe void OnVideoTrackPublicationFailed (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrack p1, global::LorlaRio.TwilioException p2)
			{
				if (id_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_ == IntPtr.Zero)
					id_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_ = JNIEnv.GetMethodID (class_ref, "onVideoTrackPublicationFailed", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalVideoTrack;Lcom/twilio/video/TwilioException;)V");
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod  (Handle, id_onVideoTrackPublicationFailed_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrack_Lcom_twilio_video_TwilioException_, __args);
			}

			/// <summary>
			/// Inbound delegate cache for the video-track success callback.
			/// </summary>
			static Delegate cb_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_;
#pragma warning disable 0169
			static Delegate GetOnVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_Handler ()
			{
				if (cb_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_ == null)
					cb_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_);
				return cb_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_;
			}

			/// <summary>
			/// Wraps the participant and the video publication, then dispatches to the target's
			/// OnVideoTrackPublished.
			/// </summary>
			static void n_OnVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::LorlaRio.LocalParticipant.IListener __this = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalParticipant p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::LorlaRio.LocalVideoTrackPublication p1 = global::Java.Lang.Object.GetObject<global::LorlaRio.LocalVideoTrackPublication> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnVideoTrackPublished (p0, p1);
			}
#pragma warning restore 0169

			IntPtr id_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_;
			/// <summary>
			/// Outgoing success call for video. Like every other outgoing method here, it depends
			/// on class_ref being non-zero, so it must not be used after Dispose.
			/// </summary>
			public unsafe void OnVideoTrackPublished (global::LorlaRio.LocalParticipant p0, global::LorlaRio.LocalVideoTrackPublication p1)
			{
				if (id_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_ == IntPtr.Zero)
					id_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_ = JNIEnv.GetMethodID (class_ref, "onVideoTrackPublished", "(Lcom/twilio/video/LocalParticipant;Lcom/twilio/video/LocalVideoTrackPublication;)V");
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod  (Handle, id_onVideoTrackPublished_Lcom_twilio_video_LocalParticipant_Lcom_twilio_video_LocalVideoTrackPublication_, __args);
			}
		}
	}
}
