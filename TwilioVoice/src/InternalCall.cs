/*
 * Binds an abstract Java call class to managed code in both directions. A managed subclass
 * overrides the abstract members. When Java calls one of the bound methods on such an object, the
 * runtime uses the handler name in that member's Register attribute to get a cached delegate to a
 * static n_ method. That method looks up the managed peer, calls the override and converts any
 * result back to a JNI value. InternalCallInvoker serves the opposite direction: it wraps a Java
 * object of some concrete subclass and implements each abstract member by calling the Java method
 * through its member table. OnError is the only non-abstract member, and its managed body calls
 * into Java.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']"
	[global::Android.Runtime.Register ("com/twilio/voice/InternalCall", DoNotGenerateAcw=true)]
	public abstract class InternalCall : global::Java.Lang.Object {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='isMuted' and count(parameter)=0]"
		public abstract bool IsMuted {
			// The handler name on the getter must match GetIsMutedHandler, or Java calls to
			// isMuted cannot reach a managed override.
			[Register ("isMuted", "()Z", "GetIsMutedHandler")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='getSid' and count(parameter)=0]"
		public abstract string Sid {
			[Register ("getSid", "()Ljava/lang/String;", "GetGetSidHandler")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='disconnect' and count(parameter)=0]"
		[Register ("disconnect", "()V", "GetDisconnectHandler")]
		public abstract void Disconnect ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='getState' and count(parameter)=0]"
		[Register ("getState", "()Lcom/twilio/voice/Call$State;", "GetGetStateHandler")]
		public abstract global::TwilioVoice.Call.State GetState ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='mute' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("mute", "(Z)V", "GetMute_ZHandler")]
		public abstract void Mute (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.twilio.voice.VoiceException']]"
		[Register ("onError", "(Lcom/twilio/voice/VoiceException;)V", "GetOnError_Lcom_twilio_voice_VoiceException_Handler")]
		public virtual unsafe void OnError (global::TwilioVoice.VoiceException voiceException)
		{
			const string __id = "onError.(Lcom/twilio/voice/VoiceException;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null exception is passed as Java null; a non-null one is passed by its
				// Throwable handle.
				__args [0] = new JniArgumentValue ((voiceException == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) voiceException).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// KeepAlive keeps the exception peer alive until the Java call returns, so its
				// handle is not collected while Java is still using it.
				global::System.GC.KeepAlive (voiceException);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='sendDigits' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("sendDigits", "(Ljava/lang/String;)V", "GetSendDigits_Ljava_lang_String_Handler")]
		public abstract void SendDigits (string p0);

		/// <summary>
		/// Member table keyed by the Java class name; class_ref, JniPeerMembers and ThresholdClass
		/// all read the class handle from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/InternalCall", typeof (InternalCall));
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java handle; the invoker passes through to it.
		/// </summary>
		protected InternalCall (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Each cb_ field caches one delegate, which its Get..Handler method creates on first
		/// request and then reuses.
		/// </summary>
		static Delegate cb_isMuted;
#pragma warning disable 0169
		static Delegate GetIsMutedHandler ()
		{
			if (cb_isMuted == null)
				cb_isMuted = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsMuted);
			return cb_isMuted;
		}

		/// <summary>
		/// Returns the managed property value as the JNI boolean result.
		/// </summary>
		static bool n_IsMuted (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsMuted;
		}
#pragma warning restore 0169

		static Delegate cb_getSid;
#pragma warning disable 0169
		static Delegate GetGetSidHandler ()
		{
			if (cb_getSid == null)
				cb_getSid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSid);
			return cb_getSid;
		}

		/// <summary>
		/// Converts the managed Sid into a new Java string and returns its local reference to Java
		/// as the result.
		/// </summary>
		static IntPtr n_GetSid (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Sid);
		}
#pragma warning restore 0169

		static Delegate cb_disconnect;
#pragma warning disable 0169
		static Delegate GetDisconnectHandler ()
		{
			if (cb_disconnect == null)
				cb_disconnect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Disconnect);
			return cb_disconnect;
		}

		/// <summary>
		/// Java disconnect calls reach the managed override here, with the receiver handle left
		/// owned by the caller.
		/// </summary>
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Disconnect ();
		}
#pragma warning restore 0169

		static Delegate cb_getState;
#pragma warning disable 0169
		static Delegate GetGetStateHandler ()
		{
			if (cb_getState == null)
				cb_getState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetState);
			return cb_getState;
		}

		/// <summary>
		/// Converts the managed state object to a local JNI handle so it can be returned to Java.
		/// </summary>
		static IntPtr n_GetState (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.GetState ());
		}
#pragma warning restore 0169

		static Delegate cb_mute_Z;
#pragma warning disable 0169
		static Delegate GetMute_ZHandler ()
		{
			if (cb_mute_Z == null)
				cb_mute_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_Mute_Z);
			return cb_mute_Z;
		}

		/// <summary>
		/// The JNI boolean arrives already converted to a managed bool and is passed straight to
		/// the override.
		/// </summary>
		static void n_Mute_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Mute (p0);
		}
#pragma warning restore 0169

		static Delegate cb_onError_Lcom_twilio_voice_VoiceException_;
#pragma warning disable 0169
		static Delegate GetOnError_Lcom_twilio_voice_VoiceException_Handler ()
		{
			if (cb_onError_Lcom_twilio_voice_VoiceException_ == null)
				cb_onError_Lcom_twilio_voice_VoiceException_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnError_Lcom_twilio_voice_VoiceException_);
			return cb_onError_Lcom_twilio_voice_VoiceException_;
		}

		/// <summary>
		/// Looks up both peers without taking their handles; the exception is resolved as a
		/// VoiceException.
		/// </summary>
		static void n_OnError_Lcom_twilio_voice_VoiceException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_voiceException)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::TwilioVoice.VoiceException voiceException = global::Java.Lang.Object.GetObject<global::TwilioVoice.VoiceException> (native_voiceException, JniHandleOwnership.DoNotTransfer)!;
			__this.OnError (voiceException);
		}
#pragma warning restore 0169

		static Delegate cb_sendDigits_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSendDigits_Ljava_lang_String_Handler ()
		{
			if (cb_sendDigits_Ljava_lang_String_ == null)
				cb_sendDigits_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SendDigits_Ljava_lang_String_);
			return cb_sendDigits_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java digit string into a managed string without freeing the caller's
		/// reference, which Java still owns.
		/// </summary>
		static void n_SendDigits_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TwilioVoice.InternalCall __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.InternalCall> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SendDigits (p0);
		}
#pragma warning restore 0169

	}

	/// <summary>
	/// Concrete wrapper for Java objects whose managed type is known only as the abstract
	/// InternalCall. It overrides all six abstract members and forwards each of them to Java.
	/// </summary>
	[global::Android.Runtime.Register ("com/twilio/voice/InternalCall", DoNotGenerateAcw=true)]
	internal class InternalCallInvoker : InternalCall {

		public InternalCallInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// This table is keyed to the invoker type, so ThresholdType reports InternalCallInvoker.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/InternalCall", typeof (InternalCallInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='isMuted' and count(parameter)=0]"
		public override unsafe bool IsMuted {
			[Register ("isMuted", "()Z", "GetIsMutedHandler")]
			get {
				const string __id = "isMuted.()Z";
				// Abstract invocation always dispatches virtually, so the implementation in the
				// Java object's concrete class runs.
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='getSid' and count(parameter)=0]"
		public override unsafe string Sid {
			[Register ("getSid", "()Ljava/lang/String;", "GetGetSidHandler")]
			get {
				const string __id = "getSid.()Ljava/lang/String;";

				// GetString takes over the returned local reference, copies the text and frees the
				// reference.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='disconnect' and count(parameter)=0]"
		[Register ("disconnect", "()V", "GetDisconnectHandler")]
		public override unsafe void Disconnect ()
		{
			const string __id = "disconnect.()V";

			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='getState' and count(parameter)=0]"
		[Register ("getState", "()Lcom/twilio/voice/Call$State;", "GetGetStateHandler")]
		public override unsafe global::TwilioVoice.Call.State GetState ()
		{
			const string __id = "getState.()Lcom/twilio/voice/Call$State;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Maps the result handle to the managed Call.State peer and takes over its local
			// reference.
			return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='mute' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("mute", "(Z)V", "GetMute_ZHandler")]
		public override unsafe void Mute (bool p0)
		{
			const string __id = "mute.(Z)V";

			// The bool is packed into a single JNI argument slot on the stack.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='InternalCall']/method[@name='sendDigits' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("sendDigits", "(Ljava/lang/String;)V", "GetSendDigits_Ljava_lang_String_Handler")]
		public override unsafe void SendDigits (string p0)
		{
			const string __id = "sendDigits.(Ljava/lang/String;)V";
			// A Java string is made for the digits and is freed in the finally block even if the
			// Java call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
