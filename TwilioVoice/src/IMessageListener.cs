/*
 * Binds a Java listener interface to a managed interface; its two callbacks report an incoming
 * call invite and a cancelled invite together with its error. A managed class that implements
 * IMessageListener is reached from Java through the static n_ methods. The runtime finds those
 * methods through the handler names in each Register attribute, and each Get..Handler method
 * builds one delegate and caches it. The invoker works in the other direction: it wraps a Java
 * object that implements the listener and forwards managed calls into Java with
 * JNIEnv.CallVoidMethod. To do this it caches that object's class as a global reference when it is
 * built, and each method ID on first use.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.twilio.voice']/interface[@name='MessageListener']"
	/// <summary>
	/// The Register attribute ties this interface to the Java type by its JNI name and names the
	/// invoker class that wraps Java implementations, so renaming either breaks the binding at run
	/// time.
	/// </summary>
	[Register ("com/twilio/voice/MessageListener", "", "TwilioVoice.IMessageListenerInvoker")]
	public partial interface IMessageListener : IJavaObject, global::System.IDisposable, IJavaPeerable {

		/// <summary>
		/// The connector string names the static handler getter and the invoker type with its
		/// assembly. It must match GetOnCallInvite_Lcom_twilio_voice_CallInvite_Handler below, or
		/// Java calls to onCallInvite cannot be routed to managed implementers.
		/// </summary>
		[global::Android.Runtime.Register ("onCallInvite", "(Lcom/twilio/voice/CallInvite;)V", "GetOnCallInvite_Lcom_twilio_voice_CallInvite_Handler:TwilioVoice.IMessageListenerInvoker, TwilioVoice.Android")]
		void OnCallInvite (global::TwilioVoice.CallInvite p0);

		/// <summary>
		/// The JNI signature takes a CancelledCallInvite and a CallException and returns void; on
		/// the invoker side p1 is passed as a Throwable handle.
		/// </summary>
		[global::Android.Runtime.Register ("onCancelledCallInvite", "(Lcom/twilio/voice/CancelledCallInvite;Lcom/twilio/voice/CallException;)V", "GetOnCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_Handler:TwilioVoice.IMessageListenerInvoker, TwilioVoice.Android")]
		void OnCancelledCallInvite (global::TwilioVoice.CancelledCallInvite p0, global::TwilioVoice.CallException p1);
	}

	/// <summary>
	/// DoNotGenerateAcw stops a callable wrapper being made for the invoker, since it only wraps
	/// Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/twilio/voice/MessageListener", DoNotGenerateAcw=true)]
	internal class IMessageListenerInvoker : global::Java.Lang.Object, IMessageListener {

		/// <summary>
		/// Peer-member table keyed by the Java interface name; java_class_ref and JniPeerMembers
		/// both read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/MessageListener", typeof (IMessageListenerInvoker));

		/// <summary>
		/// Global reference to the runtime class of the wrapped object rather than the interface;
		/// it is set in the constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Class handle of the interface itself, which Validate uses for the instance-of check.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the cached class of the wrapped object, not the interface class, as the
		/// threshold class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed peer for a raw handle; transfer decides whether this call takes over
		/// the reference.
		/// </summary>
		public static IMessageListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMessageListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor receives the handle. A handle whose object does not
		/// implement the interface throws InvalidCastException naming both types, so the
		/// constructor cannot wrap an object of another type.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.twilio.voice.MessageListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference and then zeroes the field, so a second Dispose skips
		/// the delete, before the base class releases the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference, which is promoted to a global one so it
		/// outlives this JNI frame. The local reference is then freed so it does not stay in the
		/// local reference table.
		/// </summary>
		public IMessageListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate for Java-to-managed onCallInvite calls, built on the first request and reused
		/// after that.
		/// </summary>
		static Delegate cb_onCallInvite_Lcom_twilio_voice_CallInvite_;
#pragma warning disable 0169
		static Delegate GetOnCallInvite_Lcom_twilio_voice_CallInvite_Handler ()
		{
			if (cb_onCallInvite_Lcom_twilio_voice_CallInvite_ == null)
				cb_onCallInvite_Lcom_twilio_voice_CallInvite_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCallInvite_Lcom_twilio_voice_CallInvite_);
			return cb_onCallInvite_Lcom_twilio_voice_CallInvite_;
		}

		/// <summary>
		/// Entry point when Java calls onCallInvite on a managed implementer. It finds the managed
		/// peers for the receiver and the argument without taking ownership of their handles, then
		/// calls the interface method.
		/// </summary>
		static void n_OnCallInvite_Lcom_twilio_voice_CallInvite_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TwilioVoice.IMessageListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.IMessageListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::TwilioVoice.CallInvite p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CallInvite> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnCallInvite (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID, looked up against class_ref on the first call and reused for later calls on
		/// this instance.
		/// </summary>
		IntPtr id_onCallInvite_Lcom_twilio_voice_CallInvite_;
		public unsafe void OnCallInvite (global::TwilioVoice.CallInvite p0)
		{
			if (id_onCallInvite_Lcom_twilio_voice_CallInvite_ == IntPtr.Zero)
				id_onCallInvite_Lcom_twilio_voice_CallInvite_ = JNIEnv.GetMethodID (class_ref, "onCallInvite", "(Lcom/twilio/voice/CallInvite;)V");
			// One JNI argument slot on the stack; a null invite is passed as a zero handle, which
			// Java sees as null.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCallInvite_Lcom_twilio_voice_CallInvite_, __args);
		}

		static Delegate cb_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_;
#pragma warning disable 0169
		static Delegate GetOnCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_Handler ()
		{
			if (cb_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_ == null)
				cb_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_);
			return cb_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_;
		}

		/// <summary>
		/// Same path as n_OnCallInvite but with two arguments; the second handle is looked up as a
		/// CallException peer.
		/// </summary>
		static void n_OnCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::TwilioVoice.IMessageListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.IMessageListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::TwilioVoice.CancelledCallInvite p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CancelledCallInvite> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::TwilioVoice.CallException p1 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CallException> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.OnCancelledCallInvite (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_;
		public unsafe void OnCancelledCallInvite (global::TwilioVoice.CancelledCallInvite p0, global::TwilioVoice.CallException p1)
		{
			if (id_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_ == IntPtr.Zero)
				id_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_ = JNIEnv.GetMethodID (class_ref, "onCancelledCallInvite", "(Lcom/twilio/voice/CancelledCallInvite;Lcom/twilio/voice/CallException;)V");
			// Two slots: the invite as an object handle and the exception cast through Throwable,
			// each passed as zero when null.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p1).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCancelledCallInvite_Lcom_twilio_voice_CancelledCallInvite_Lcom_twilio_voice_CallException_, __args);
		}

	}
}
