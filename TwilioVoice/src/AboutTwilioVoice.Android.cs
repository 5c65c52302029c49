/*
 * Exposes the Java class com.twilio.voice.Call, its nested enums and its Listener interface to C#
 * through JNI. Calls from C# look up a Java member in a per-class JniPeerMembers table by a
 * "name.signature" key, put the arguments into a stack-allocated array, invoke the Java method and
 * wrap any returned local reference as a managed peer. Calls from Java come in through static n_
 * methods. Each is reached through a cached delegate returned by the handler getter named in a
 * Register attribute, turns raw handles back into managed peers and forwards to the virtual C#
 * member. IListenerInvoker does the reverse for Java objects that implement the listener.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice {
	/// <summary>
	/// <para>Represents a Call via Twilio's voice services.    </para>
	/// </summary>
	/// <since version="2.0.0" />
	/// <java-name>com/twilio/voice/Call</java-name>
	[global::Android.Runtime.Register ("com/twilio/voice/Call", DoNotGenerateAcw=true)]
	public class Call : global::TwilioVoice.InternalCall {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getCallQualityWarnings' and count(parameter)=0]"
		public virtual unsafe global::System.Collections.Generic.ICollection<global::TwilioVoice.Call.CallQualityWarning> CallQualityWarnings {
			// Java's getCallQualityWarnings returns a java.util.Set. JavaSet.FromJniHandle
			// presents it as an ICollection, and TransferLocalRef hands the local reference to
			// that wrapper so this getter does not have to free it.
			[global::Android.Runtime.Register ("getCallQualityWarnings", "()Ljava/util/Set;", "GetGetCallQualityWarningsHandler")]
			get { return global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("getCallQualityWarnings.()Ljava/util/Set;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getFrom' and count(parameter)=0]"
		public virtual unsafe string From {
			// The key pairs the Java method name with its JNI descriptor: no arguments and a
			// String result. JNIEnv.GetString turns the returned local reference into a .NET
			// string and, through TransferLocalRef, releases that reference.
			[global::Android.Runtime.Register ("getFrom", "()Ljava/lang/String;", "GetGetFromHandler")]
			get { return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getFrom.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='isMuted' and count(parameter)=0]"
		public override unsafe bool IsMuted {
			// A JNI boolean result is returned as is, so there is no reference to free. This
			// overrides a base member, so callers that hold the base type also reach the Java
			// isMuted.
			[global::Android.Runtime.Register ("isMuted", "()Z", "GetIsMutedHandler")]
			get { return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isMuted.()Z", this, null); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='isOnHold' and count(parameter)=0]"
		public virtual unsafe bool IsOnHold {
			// Unlike IsMuted, this is declared virtual here rather than as an override. The
			// descriptor "()Z" means no arguments and a boolean result.
			[global::Android.Runtime.Register ("isOnHold", "()Z", "GetIsOnHoldHandler")]
			get { return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isOnHold.()Z", this, null); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getSid' and count(parameter)=0]"
		public override unsafe string Sid {
			// Follows the same pattern as From: the Java string comes back as a local reference,
			// and GetString converts it and takes ownership of it in one step.
			[global::Android.Runtime.Register ("getSid", "()Ljava/lang/String;", "GetGetSidHandler")]
			get { return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getSid.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getTo' and count(parameter)=0]"
		public virtual unsafe string To {
			// Each read makes a new JNI call and builds a new .NET string, so keep the value in a
			// local variable rather than reading the property repeatedly.
			[global::Android.Runtime.Register ("getTo", "()Ljava/lang/String;", "GetGetToHandler")]
			get { return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getTo.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='disconnect' and count(parameter)=0]"
		[global::Android.Runtime.Register ("disconnect", "()V", "GetDisconnectHandler")]
		public override unsafe void Disconnect ()
		{
			// Disconnect has no parameters, so the argument pointer is null. The result of the
			// call is whatever the Java disconnect does; this override adds no managed logic of
			// its own.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("disconnect.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getState' and count(parameter)=0"]
		[global::Android.Runtime.Register ("getState", "()Lcom/twilio/voice/Call$State;", "GetGetStateHandler")]
		public override unsafe global::TwilioVoice.Call.State GetState ()
		{
			// getState returns a Java enum constant. GetObject wraps it as a State peer and takes
			// ownership of the local reference. Compare the result with the static properties of
			// State, such as State.Connected.
			return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getState.()Lcom/twilio/voice/Call$State;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='getStats' and count(parameter)=1 and parameter[1][@type='StatsListener']]"
		[global::Android.Runtime.Register ("getStats", "(Lcom/twilio/voice/StatsListener;)V", "GetGetStats_Lcom_twilio_voice_StatsListener_Handler")]
		public virtual unsafe void GetStats (global::TwilioVoice.IStatsListener statsListener)
		{
			// The try/finally exists only for the KeepAlive below. The listener's raw handle is
			// copied into the argument array, and the garbage collector cannot see that use.
			try {
				// Exactly one slot, matching the single parameter in the descriptor
				// (Lcom/twilio/voice/StatsListener;)V.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a null Java reference. A non-null listener must be a
				// Java.Lang.Object, or the cast throws InvalidCastException before Java is called.
				__args [0] = new JniArgumentValue ((statsListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) statsListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("getStats.(Lcom/twilio/voice/StatsListener;)V", this, __args);
			} finally {
				// Without this, the listener could become unreachable once its handle was read and
				// be collected while the Java call that uses the handle is still running.
				global::System.GC.KeepAlive (statsListener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='hold' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("hold", "(Z)V", "GetHold_ZHandler")]
		public virtual unsafe void Hold (bool hold)
		{
			// A bool is placed in the argument array by value, so nothing has to be freed and no
			// try/finally is needed. The flag is passed to the Java hold method unchanged.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (hold);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("hold.(Z)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='mute' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("mute", "(Z)V", "GetMute_ZHandler")]
		public override unsafe void Mute (bool mute)
		{
			// Same shape as Hold: one boolean slot matching the descriptor "(Z)V", passed through
			// unchanged to the Java mute method.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (mute);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("mute.(Z)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='VoiceException']]"
		[global::Android.Runtime.Register ("onError", "(Lcom/twilio/voice/VoiceException;)V", "GetOnError_Lcom_twilio_voice_VoiceException_Handler")]
		public override unsafe void OnError (global::TwilioVoice.VoiceException p0)
		{
			// The try/finally keeps the exception peer alive for the length of the JNI call, as
			// GetStats does for its listener.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// VoiceException is a Java throwable, so its handle is read through
				// Java.Lang.Throwable rather than Java.Lang.Object. A null argument becomes a null
				// Java reference.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onError.(Lcom/twilio/voice/VoiceException;)V", this, __args);
			} finally {
				// Ends the lifetime guarantee only after the Java onError call has returned.
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='postFeedback' and count(parameter)=2 and parameter[1][@type='Score'] and parameter[2][@type='Issue']]"
		[global::Android.Runtime.Register ("postFeedback", "(Lcom/twilio/voice/Call$Score;Lcom/twilio/voice/Call$Issue;)V", "GetPostFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_Handler")]
		public virtual unsafe void PostFeedback (global::TwilioVoice.Call.Score score, global::TwilioVoice.Call.Issue issue)
		{
			// Two object arguments need two keep-alives in the finally block; both stay reachable
			// until the Java postFeedback call has finished.
			try {
				// The slot order must match the descriptor: Score first, Issue second. Swapping
				// them would pass the wrong enum type to Java.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Either argument may be null. It is then sent as a null Java reference, and the
				// Java postFeedback decides how to treat it.
				__args [0] = new JniArgumentValue ((score == null) ? IntPtr.Zero : ((global::Java.Lang.Object) score).Handle);
				__args [1] = new JniArgumentValue ((issue == null) ? IntPtr.Zero : ((global::Java.Lang.Object) issue).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("postFeedback.(Lcom/twilio/voice/Call$Score;Lcom/twilio/voice/Call$Issue;)V", this, __args);
			} finally {
				// Each argument needs its own KeepAlive. Guarding only one would let the other be
				// collected during the call.
				global::System.GC.KeepAlive (score);
				global::System.GC.KeepAlive (issue);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call']/method[@name='sendDigits' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("sendDigits", "(Ljava/lang/String;)V", "GetSendDigits_Ljava_lang_String_Handler")]
		public override unsafe void SendDigits (string digits)
		{
			// NewString creates a Java string holding the digits as a local reference. This method
			// owns that reference, which is why it is deleted in the finally block.
			IntPtr native_digits = global::Android.Runtime.JNIEnv.NewString (digits);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_digits);
				// The Java string handle is the only argument. The managed digits string is not
				// used after this point.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("sendDigits.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even if the Java call throws, so repeated calls do not fill the JNI local
				// reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_digits);
			}
		}

		/// <summary>
		/// Holds the delegate that Java uses to reach n_GetCallQualityWarnings. Storing it in a
		/// static field keeps it reachable for as long as the native side may call it.
		/// </summary>
		static Delegate cb_getCallQualityWarnings;
#pragma warning disable 0169
		/// <summary>
		/// Named as the third argument of the Register attribute on the CallQualityWarnings getter.
		/// It is looked up by that name when native methods are registered for a managed type
		/// derived from Call.
		/// </summary>
		static Delegate GetGetCallQualityWarningsHandler ()
		{
			// The delegate is built on the first request and reused afterwards. CreateDelegate
			// wraps the method with the runtime's handling for managed exceptions raised during
			// calls that arrive from Java.
			if (cb_getCallQualityWarnings == null)
				cb_getCallQualityWarnings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCallQualityWarnings);
			return cb_getCallQualityWarnings;
		}

		/// <summary>
		/// Entry point from Java. The this-handle belongs to the caller's JNI frame, hence
		/// DoNotTransfer. Reading the virtual property means that a C# override is what Java
		/// receives.
		/// </summary>
		static IntPtr n_GetCallQualityWarnings (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed collection back into a Java set. The new local
			// reference is returned to Java and becomes Java's to manage.
			return global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.ToLocalJniHandle (__this.CallQualityWarnings);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getFrom callback delegate. It is filled lazily by the getter below, in the
		/// same way as cb_getCallQualityWarnings.
		/// </summary>
		static Delegate cb_getFrom;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetGetFromHandler" name given in the Register attribute on the
		/// From getter.
		/// </summary>
		static Delegate GetGetFromHandler ()
		{
			// Built on the first request only, so one delegate instance serves every call from
			// Java.
			if (cb_getFrom == null)
				cb_getFrom = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFrom);
			return cb_getFrom;
		}

		/// <summary>
		/// Returns a new local Java string for the virtual From value. Ownership passes to the JNI
		/// caller on return, so this method does not delete it, unlike the temporary string in
		/// SendDigits.
		/// </summary>
		static IntPtr n_GetFrom (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.From);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the isMuted callback. The delegate type ends in bool because JNI booleans
		/// cross by value.
		/// </summary>
		static Delegate cb_isMuted;
#pragma warning disable 0169
		/// <summary>
		/// Looked up through the "GetIsMutedHandler" name in the Register attribute on IsMuted.
		/// </summary>
		static Delegate GetIsMutedHandler ()
		{
			// Lazily built and then reused, as with the other handler caches in this class.
			if (cb_isMuted == null)
				cb_isMuted = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsMuted);
			return cb_isMuted;
		}

		/// <summary>
		/// Wraps the this-handle without taking ownership and returns the virtual IsMuted, so an
		/// override in a derived C# class answers the Java call.
		/// </summary>
		static bool n_IsMuted (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsMuted;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the isOnHold callback delegate; it has the same shape as the one for isMuted.
		/// </summary>
		static Delegate cb_isOnHold;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetIsOnHoldHandler" name in the Register attribute on IsOnHold.
		/// </summary>
		static Delegate GetIsOnHoldHandler ()
		{
			// Created once and then stored for later requests.
			if (cb_isOnHold == null)
				cb_isOnHold = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsOnHold);
			return cb_isOnHold;
		}

		/// <summary>
		/// Forwards Java's isOnHold to the virtual C# property and returns the boolean by value.
		/// </summary>
		static bool n_IsOnHold (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsOnHold;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getSid callback delegate.
		/// </summary>
		static Delegate cb_getSid;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetGetSidHandler" name in the Register attribute on Sid.
		/// </summary>
		static Delegate GetGetSidHandler ()
		{
			// Lazy initialization, in the same pattern as the other handler getters.
			if (cb_getSid == null)
				cb_getSid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSid);
			return cb_getSid;
		}

		/// <summary>
		/// Returns a new local Java string made from the virtual Sid; Java owns the returned
		/// reference.
		/// </summary>
		static IntPtr n_GetSid (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.Sid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getTo callback delegate.
		/// </summary>
		static Delegate cb_getTo;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetGetToHandler" name in the Register attribute on To.
		/// </summary>
		static Delegate GetGetToHandler ()
		{
			// Built on the first request and stored for reuse.
			if (cb_getTo == null)
				cb_getTo = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTo);
			return cb_getTo;
		}

		/// <summary>
		/// Like n_GetFrom: wraps this without ownership and returns a new local Java string for To.
		/// </summary>
		static IntPtr n_GetTo (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.To);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the disconnect callback. The delegate is an Action because the Java method
		/// returns void.
		/// </summary>
		static Delegate cb_disconnect;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetDisconnectHandler" name in the Register attribute on
		/// Disconnect.
		/// </summary>
		static Delegate GetDisconnectHandler ()
		{
			// Created once and then reused.
			if (cb_disconnect == null)
				cb_disconnect = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Disconnect);
			return cb_disconnect;
		}

		/// <summary>
		/// Forwards a Java call to disconnect to the virtual C# Disconnect, so an override can act
		/// on it.
		/// </summary>
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Disconnect ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getState callback delegate. It returns an IntPtr because the result is a
		/// Java object.
		/// </summary>
		static Delegate cb_getState;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetGetStateHandler" name in the Register attribute on GetState.
		/// </summary>
		static Delegate GetGetStateHandler ()
		{
			// Lazy creation, as with the other handler caches.
			if (cb_getState == null)
				cb_getState = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetState);
			return cb_getState;
		}

		/// <summary>
		/// Returns a new local reference to the Java object behind the State returned by the
		/// virtual GetState; Java takes ownership of it.
		/// </summary>
		static IntPtr n_GetState (IntPtr jnienv, IntPtr native__this)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetState ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getStats callback. It takes the this-handle and the listener handle
		/// besides the JNI environment.
		/// </summary>
		static Delegate cb_getStats_Lcom_twilio_voice_StatsListener_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the handler name given in the Register attribute on GetStats.
		/// </summary>
		static Delegate GetGetStats_Lcom_twilio_voice_StatsListener_Handler ()
		{
			// Built on the first request only.
			if (cb_getStats_Lcom_twilio_voice_StatsListener_ == null)
				cb_getStats_Lcom_twilio_voice_StatsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetStats_Lcom_twilio_voice_StatsListener_);
			return cb_getStats_Lcom_twilio_voice_StatsListener_;
		}

		/// <summary>
		/// Both handles belong to Java's frame, so both are wrapped with DoNotTransfer before the
		/// virtual GetStats is called with the listener peer.
		/// </summary>
		static void n_GetStats_Lcom_twilio_voice_StatsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_statsListener)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TwilioVoice.IStatsListener statsListener = global::Java.Lang.Object.GetObject<global::TwilioVoice.IStatsListener> (native_statsListener, JniHandleOwnership.DoNotTransfer);
			__this.GetStats (statsListener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the hold callback. Its third parameter is the boolean argument, passed by
		/// value.
		/// </summary>
		static Delegate cb_hold_Z;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetHold_ZHandler" name in the Register attribute on Hold.
		/// </summary>
		static Delegate GetHold_ZHandler ()
		{
			// Lazily created and then kept.
			if (cb_hold_Z == null)
				cb_hold_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_Hold_Z);
			return cb_hold_Z;
		}

		/// <summary>
		/// Passes Java's boolean straight to the virtual Hold.
		/// </summary>
		static void n_Hold_Z (IntPtr jnienv, IntPtr native__this, bool hold)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Hold (hold);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the mute callback, with the same shape as the one for hold.
		/// </summary>
		static Delegate cb_mute_Z;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the "GetMute_ZHandler" name in the Register attribute on Mute.
		/// </summary>
		static Delegate GetMute_ZHandler ()
		{
			// Created once and then reused.
			if (cb_mute_Z == null)
				cb_mute_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_Mute_Z);
			return cb_mute_Z;
		}

		/// <summary>
		/// Passes Java's boolean straight to the virtual Mute.
		/// </summary>
		static void n_Mute_Z (IntPtr jnienv, IntPtr native__this, bool mute)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Mute (mute);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the onError callback, which receives the exception as a raw handle.
		/// </summary>
		static Delegate cb_onError_Lcom_twilio_voice_VoiceException_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the handler name in the Register attribute on OnError.
		/// </summary>
		static Delegate GetOnError_Lcom_twilio_voice_VoiceException_Handler ()
		{
			// Built on the first request only.
			if (cb_onError_Lcom_twilio_voice_VoiceException_ == null)
				cb_onError_Lcom_twilio_voice_VoiceException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Lcom_twilio_voice_VoiceException_);
			return cb_onError_Lcom_twilio_voice_VoiceException_;
		}

		/// <summary>
		/// Wraps the exception handle as a VoiceException peer without taking ownership and
		/// forwards it to the virtual OnError.
		/// </summary>
		static void n_OnError_Lcom_twilio_voice_VoiceException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TwilioVoice.VoiceException p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.VoiceException> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnError (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the postFeedback callback, which takes two object handles after this.
		/// </summary>
		static Delegate cb_postFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the handler name in the Register attribute on PostFeedback.
		/// </summary>
		static Delegate GetPostFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_Handler ()
		{
			// Lazy creation, as with every other handler in this class.
			if (cb_postFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_ == null)
				cb_postFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_PostFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_);
			return cb_postFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_;
		}

		/// <summary>
		/// Wraps the score and issue handles as enum peers without ownership, keeping the same
		/// argument order as the Java descriptor, and calls the virtual PostFeedback.
		/// </summary>
		static void n_PostFeedback_Lcom_twilio_voice_Call_Score_Lcom_twilio_voice_Call_Issue_ (IntPtr jnienv, IntPtr native__this, IntPtr native_score, IntPtr native_issue)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TwilioVoice.Call.Score score = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (native_score, JniHandleOwnership.DoNotTransfer);
			global::TwilioVoice.Call.Issue issue = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (native_issue, JniHandleOwnership.DoNotTransfer);
			__this.PostFeedback (score, issue);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the sendDigits callback delegate.
		/// </summary>
		static Delegate cb_sendDigits_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved through the handler name in the Register attribute on SendDigits.
		/// </summary>
		static Delegate GetSendDigits_Ljava_lang_String_Handler ()
		{
			// Built on the first request and stored for reuse.
			if (cb_sendDigits_Ljava_lang_String_ == null)
				cb_sendDigits_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SendDigits_Ljava_lang_String_);
			return cb_sendDigits_Ljava_lang_String_;
		}

		/// <summary>
		/// GetString with DoNotTransfer builds a .NET string from the Java argument but leaves the
		/// reference to Java, because arguments belong to the caller's frame.
		/// </summary>
		static void n_SendDigits_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_digits)
		{
			global::TwilioVoice.Call __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string digits = global::Android.Runtime.JNIEnv.GetString (native_digits, JniHandleOwnership.DoNotTransfer);
			__this.SendDigits (digits);
		}
#pragma warning restore 0169

		/// <summary>
		/// The one member table for this class. It ties the Java name com/twilio/voice/Call to this
		/// managed type. Every Invoke call above resolves its "name.signature" key through it, and
		/// the class_ref and Threshold properties read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call", typeof (global::TwilioVoice.Call));

		/// <summary>
		/// The new keyword hides the inherited class_ref. This returns the class handle held by
		/// _members, not a new reference, so callers must not delete it.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base peer machinery the same table that this class's own calls use.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this reports the Java class and the .NET type of this
		/// binding to the Java.Lang.Object base class. Both come from _members, so they agree with
		/// the member lookups.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type that _members was created for, which is Call itself.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java Call object; transfer states whether this
		/// peer takes over javaReference. No public constructor is shown, so C# code gets instances
		/// from Java.
		/// </summary>
		protected Call (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <since version="2.0.0" />
		/// <java-name>com/twilio/voice/Call$CallQualityWarning</java-name>
		[global::Android.Runtime.Register ("com/twilio/voice/Call$CallQualityWarning", DoNotGenerateAcw=true)]
		public sealed class CallQualityWarning : global::Java.Lang.Enum {
			/// <summary>
			/// Member table for the nested Java enum Call$CallQualityWarning. Its static fields and
			/// methods are all reached through it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call$CallQualityWarning", typeof (global::TwilioVoice.Call.CallQualityWarning));

			/// <summary>
			/// <para>Indicates the presence of constant audio in the input level.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>WARN_CONSTANT_AUDIO_IN_LEVEL</java-name>
			[global::Android.Runtime.Register ("WARN_CONSTANT_AUDIO_IN_LEVEL")]
			public static global::TwilioVoice.Call.CallQualityWarning WarnConstantAudioInLevel {
				// Each read fetches the static enum field through JNI and wraps it, taking over
				// the local reference. Reading it in a loop costs one JNI lookup per read.
				get {
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (_members.StaticFields.GetObjectValue ("WARN_CONSTANT_AUDIO_IN_LEVEL.Lcom/twilio/voice/Call$CallQualityWarning;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>Indicates the presence of high jitter.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>WARN_HIGH_JITTER</java-name>
			[global::Android.Runtime.Register ("WARN_HIGH_JITTER")]
			public static global::TwilioVoice.Call.CallQualityWarning WarnHighJitter {
				// Same pattern: the JNI field key pairs WARN_HIGH_JITTER with the enum's own type
				// descriptor.
				get {
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (_members.StaticFields.GetObjectValue ("WARN_HIGH_JITTER.Lcom/twilio/voice/Call$CallQualityWarning;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>Indicates the presence of high packet loss.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>WARN_HIGH_PACKET_LOSS</java-name>
			[global::Android.Runtime.Register ("WARN_HIGH_PACKET_LOSS")]
			public static global::TwilioVoice.Call.CallQualityWarning WarnHighPacketLoss {
				// Fetched from Java on each access, like the other constants of this enum.
				get {
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (_members.StaticFields.GetObjectValue ("WARN_HIGH_PACKET_LOSS.Lcom/twilio/voice/Call$CallQualityWarning;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>Indicates the presence of high latency.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>WARN_HIGH_RTT</java-name>
			[global::Android.Runtime.Register ("WARN_HIGH_RTT")]
			public static global::TwilioVoice.Call.CallQualityWarning WarnHighRtt {
				// The static field is looked up by name and type descriptor, so renaming the Java
				// constant breaks this getter when it runs, not when it is built.
				get {
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (_members.StaticFields.GetObjectValue ("WARN_HIGH_RTT.Lcom/twilio/voice/Call$CallQualityWarning;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>Indicates a low mean opinion score.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>WARN_LOW_MOS</java-name>
			[global::Android.Runtime.Register ("WARN_LOW_MOS")]
			public static global::TwilioVoice.Call.CallQualityWarning WarnLowMos {
				// Same JNI static field read and wrap as the other warning constants.
				get {
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (_members.StaticFields.GetObjectValue ("WARN_LOW_MOS.Lcom/twilio/voice/Call$CallQualityWarning;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Hides the outer Call.class_ref and returns this enum's own Java class handle, which
			/// is owned by _members.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Returns this enum's member table, not Call's, so instance lookups resolve against
			/// Call$CallQualityWarning.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports this enum's Java class to the base peer, taken from the same table.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed type registered with this enum's table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal, so only this assembly, including the runtime wrapping of Java values, can
			/// build a peer from a raw handle.
			/// </summary>
			internal CallQualityWarning (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.CallQualityWarning']/method[@name='fromString' and count(parameter)=1 and parameter[1][@type='String']]"
			[global::Android.Runtime.Register ("fromString", "(Ljava/lang/String;)Lcom/twilio/voice/Call$CallQualityWarning;", "")]
			public static unsafe global::TwilioVoice.Call.CallQualityWarning FromString (string warningName)
			{
				// Makes a temporary Java string from warningName, calls the static Java fromString
				// and wraps the result. What an unrecognized name produces is decided on the Java
				// side.
				IntPtr native_warningName = global::Android.Runtime.JNIEnv.NewString (warningName);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_warningName);
					// A static call passes no instance, only the argument array. __rm holds the
					// returned local reference until GetObject takes it over.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("fromString.(Ljava/lang/String;)Lcom/twilio/voice/Call$CallQualityWarning;", __args);
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the temporary name string whether the Java call returned or threw.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_warningName);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.CallQualityWarning']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/Call$CallQualityWarning;", "")]
			public static unsafe global::TwilioVoice.Call.CallQualityWarning ValueOf (string name)
			{
				// The standard Java enum valueOf applies: the name must match a constant's Java
				// name exactly, such as WARN_HIGH_JITTER. Otherwise Java throws
				// IllegalArgumentException, which reaches C# as a Java.Lang exception.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/twilio/voice/Call$CallQualityWarning;", __args);
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.CallQualityWarning> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.CallQualityWarning']/method[@name='values' and count(parameter)=0"]
			[global::Android.Runtime.Register ("values", "()[Lcom/twilio/voice/Call$CallQualityWarning;", "")]
			public static unsafe global::TwilioVoice.Call.CallQualityWarning[] Values ()
			{
				// JNIEnv.GetArray converts the Java array into a managed array of wrappers and
				// takes over the array's local reference. The cast is needed because GetArray
				// returns a plain Array. Java orders values() by declaration.
				return (global::TwilioVoice.Call.CallQualityWarning[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/twilio/voice/Call$CallQualityWarning;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::TwilioVoice.Call.CallQualityWarning));
			}

		}

		/// <summary>
		/// Wraps the Java enum Call$Issue, which is passed as the second argument of PostFeedback.
		/// It has the same structure as CallQualityWarning but no fromString.
		/// </summary>
		[global::Android.Runtime.Register ("com/twilio/voice/Call$Issue", DoNotGenerateAcw=true)]
		public sealed class Issue : global::Java.Lang.Enum {
			/// <summary>
			/// Member table for Call$Issue; every constant getter and static method below resolves
			/// through it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call$Issue", typeof (global::TwilioVoice.Call.Issue));

			/// <summary>
			/// Each constant getter reads the Java static field of the same name and wraps it,
			/// taking over the local reference.
			/// </summary>
			[global::Android.Runtime.Register ("AUDIO_LATENCY")]
			public static global::TwilioVoice.Call.Issue AudioLatency {
				get {
					// The field key pairs the constant name with the Call$Issue type descriptor.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("AUDIO_LATENCY.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("CHOPPY_AUDIO")]
			public static global::TwilioVoice.Call.Issue ChoppyAudio {
				get {
					// Fetched from Java on every read, with no caching in this wrapper.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("CHOPPY_AUDIO.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("DROPPED_CALL")]
			public static global::TwilioVoice.Call.Issue DroppedCall {
				get {
					// Same static field read as the other Issue constants.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("DROPPED_CALL.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("ECHO")]
			public static global::TwilioVoice.Call.Issue Echo {
				get {
					// The Java name ECHO and the C# name Echo differ only in case; the Java name
					// is the one used in the lookup.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("ECHO.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("NOISY_CALL")]
			public static global::TwilioVoice.Call.Issue NoisyCall {
				get {
					// Same JNI static field access and wrap.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("NOISY_CALL.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("NOT_REPORTED")]
			public static global::TwilioVoice.Call.Issue NotReported {
				get {
					// An Issue constant that can be passed to PostFeedback when a score is given
					// but no specific issue applies.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("NOT_REPORTED.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("ONE_WAY_AUDIO")]
			public static global::TwilioVoice.Call.Issue OneWayAudio {
				get {
					// Fetched through the Issue member table, like the constants above.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (_members.StaticFields.GetObjectValue ("ONE_WAY_AUDIO.Lcom/twilio/voice/Call$Issue;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Returns the Call$Issue class handle held by _members; callers must not delete it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// This enum's own member table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports Call$Issue as the Java class of this binding.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed type registered with the Issue table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal constructor used when a Java Issue value is wrapped.
			/// </summary>
			internal Issue (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.Issue']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/Call$Issue;", "")]
			public static unsafe global::TwilioVoice.Call.Issue ValueOf (string name)
			{
				// Temporary Java string for the name; it is freed in finally after the static
				// valueOf call.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					// An exact, case-sensitive match to a Java constant name is required, as in
					// Java's enum valueOf; otherwise Java throws.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/twilio/voice/Call$Issue;", __args);
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Issue> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.Issue']/method[@name='values' and count(parameter)=0"]
			[global::Android.Runtime.Register ("values", "()[Lcom/twilio/voice/Call$Issue;", "")]
			public static unsafe global::TwilioVoice.Call.Issue[] Values ()
			{
				// Returns the Issue constants as a new managed array in their Java declaration
				// order.
				return (global::TwilioVoice.Call.Issue[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/twilio/voice/Call$Issue;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::TwilioVoice.Call.Issue));
			}

		}

		/// <since version="2.0.0" />
		/// <java-name>com/twilio/voice/Call$Listener</java-name>
		[global::Android.Runtime.Register ("com/twilio/voice/Call$Listener", "", "TwilioVoice.Call/IListenerInvoker")]
		public interface IListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
			/// <summary>
			/// <para>Called when the call quality warnings change.</para>
			/// </summary>
			/// <since version="2.0.0" />
			[global::Android.Runtime.Register ("onCallQualityWarningsChanged", "(Lcom/twilio/voice/Call;Ljava/util/Set;Ljava/util/Set;)V", "GetOnCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnCallQualityWarningsChanged (global::TwilioVoice.Call call, global::System.Collections.Generic.ICollection<Call.CallQualityWarning> currentWarnings, global::System.Collections.Generic.ICollection<Call.CallQualityWarning> previousWarnings);

			/// <summary>
			/// <para>Called if a call fails to connect.</para>
			/// </summary>
			/// <since version="2.0.0" />
			[global::Android.Runtime.Register ("onConnectFailure", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V", "GetOnConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnConnectFailure (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1);

			/// <summary>
			/// <para>Called when a ringing call is successfully connected.</para>
			/// </summary>
			/// <since version="2.0.0" />
			[global::Android.Runtime.Register ("onConnected", "(Lcom/twilio/voice/Call;)V", "GetOnConnected_Lcom_twilio_voice_Call_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnConnected (global::TwilioVoice.Call p0);

			/// <summary>
			/// <para>Called when an existing call is disconnected.</para>
			/// </summary>
			/// <since version="2.0.0" />
			[global::Android.Runtime.Register ("onDisconnected", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V", "GetOnDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnDisconnected (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1);

			/// <summary>
			/// <para>Called when a call that is in the {@code State#RECONNECTING} state attempts to reconnect
			/// on a new network-path.</para>
			/// </summary>
			/// <since version="3.3.0" />
			[global::Android.Runtime.Register ("onReconnected", "(Lcom/twilio/voice/Call;)V", "GetOnReconnected_Lcom_twilio_voice_Call_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnReconnected (global::TwilioVoice.Call p0);

			/// <summary>
			/// <para>Called when a call loses it's media route (ICE/STUN) path to Twilio's media server.</para>
			/// </summary>
			/// <since version="3.3.0" />
			[global::Android.Runtime.Register ("onReconnecting", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V", "GetOnReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnReconnecting (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1);

			/// <summary>
			/// <para>Called when a call enters the ringing state and start ringing on the device.</para>
			/// </summary>
			/// <since version="2.0.0" />
			[global::Android.Runtime.Register ("onRinging", "(Lcom/twilio/voice/Call;)V", "GetOnRinging_Lcom_twilio_voice_Call_Handler:TwilioVoice.Call/IListenerInvoker, TwilioVoice.Android")]
			void OnRinging (global::TwilioVoice.Call p0);
		}

		[global::Android.Runtime.Register ("com/twilio/voice/Call$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {

			/// <summary>
			/// Table for the listener interface type. java_class_ref reads from it, and Validate
			/// checks handles against that class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call$Listener", typeof (IListenerInvoker));

			/// <summary>
			/// Global reference to the wrapped object's actual runtime class, not to the interface.
			/// Method IDs are looked up against it, and it has to last as long as this instance, so
			/// a local reference would not do.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// The interface class Call$Listener, as held by _members; it is used only to check
			/// handles in Validate.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Exposes the interface table to the base peer.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Unlike the enum wrappers, this reports the concrete class of the wrapped object,
			/// held in class_ref.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The managed type registered for the invoker, IListenerInvoker.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Returns a managed IListener for a Java listener handle. The runtime either finds an
			/// existing peer or builds an invoker, and the ownership flag is passed through.
			/// </summary>
			public static TwilioVoice.Call.IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<TwilioVoice.Call.IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs as the base constructor's argument, so a handle that is not a Call$Listener is
			/// rejected with InvalidCastException before any peer exists. The message names the
			/// object's real Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.twilio.voice.Call.Listener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference once and zeroes the field, so a second Dispose
			/// skips the deletion. The base class then releases the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Because Validate runs in the base-constructor argument, this body runs only for
			/// handles that implement the listener.
			/// </summary>
			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, valid only in the current JNI frame.
				// It is turned into a global reference at once, and the local reference is then
				// freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cache for the callback used when Java calls onCallQualityWarningsChanged on a
			/// listener implemented in C#.
			/// </summary>
			static Delegate cb_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_;
#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute of the interface method, together with the invoker
			/// type that holds it.
			/// </summary>
			static Delegate GetOnCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_Handler ()
			{
				// Built on the first request and reused after that.
				if (cb_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_ == null)
					cb_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_);
				return cb_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_;
			}

			/// <summary>
			/// Each handle is wrapped without ownership, because all of them belong to Java's
			/// frame. The two Java sets are presented as ICollection wrappers before the C#
			/// listener is called.
			/// </summary>
			static void n_OnCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_ (IntPtr jnienv, IntPtr native__this, IntPtr native_call, IntPtr native_currentWarnings, IntPtr native_previousWarnings)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call call = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_call, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.ICollection<Call.CallQualityWarning> currentWarnings = global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.FromJniHandle (native_currentWarnings, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.ICollection<Call.CallQualityWarning> previousWarnings = global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.FromJniHandle (native_previousWarnings, JniHandleOwnership.DoNotTransfer);
				__this.OnCallQualityWarningsChanged (call, currentWarnings, previousWarnings);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per instance and resolved against class_ref on first use.
			/// IntPtr.Zero means not yet looked up.
			/// </summary>
			IntPtr id_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_;
			public unsafe void OnCallQualityWarningsChanged (global::TwilioVoice.Call call, global::System.Collections.Generic.ICollection<Call.CallQualityWarning> currentWarnings, global::System.Collections.Generic.ICollection<Call.CallQualityWarning> previousWarnings)
			{
				// The ID depends on the object's runtime class, so every invoker instance resolves
				// its own.
				if (id_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_ == IntPtr.Zero)
					id_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_ = JNIEnv.GetMethodID (class_ref, "onCallQualityWarningsChanged", "(Lcom/twilio/voice/Call;Ljava/util/Set;Ljava/util/Set;)V");
				// Each managed collection becomes a new local Java set handle owned by this
				// method.
				IntPtr native_currentWarnings = global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.ToLocalJniHandle (currentWarnings);
				IntPtr native_previousWarnings = global::Android.Runtime.JavaSet<global::TwilioVoice.Call.CallQualityWarning>.ToLocalJniHandle (previousWarnings);
				// Three JValue slots in the descriptor's order: call, current warnings, previous
				// warnings.
				JValue* __args = stackalloc JValue [3];
				// A null call is passed as a null Java reference. Otherwise the peer's existing
				// handle is borrowed, not copied.
				__args [0] = new JValue ((call == null) ? IntPtr.Zero : ((global::Java.Lang.Object) call).Handle);
				__args [1] = new JValue (native_currentWarnings);
				__args [2] = new JValue (native_previousWarnings);
				// Calls the Java implementation directly by method ID on this object's handle.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCallQualityWarningsChanged_Lcom_twilio_voice_Call_Ljava_util_Set_Ljava_util_Set_, __args);
				// Frees both set references made above. The call handle is borrowed from its peer,
				// so it is not freed here.
				JNIEnv.DeleteLocalRef (native_currentWarnings);
				JNIEnv.DeleteLocalRef (native_previousWarnings);
			}

			/// <summary>
			/// Cache for the onConnectFailure callback, which takes the call and an exception.
			/// </summary>
			static Delegate cb_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the name in the interface method's Register attribute.
			/// </summary>
			static Delegate GetOnConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler ()
			{
				// Created once and then stored for later requests.
				if (cb_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == null)
					cb_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_);
				return cb_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			}

			/// <summary>
			/// Wraps the call and the CallException without ownership and forwards both to the C#
			/// listener.
			/// </summary>
			static void n_OnConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.CallException p1 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CallException> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnConnectFailure (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cached method ID for onConnectFailure; zero until the first call.
			/// </summary>
			IntPtr id_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			/// <summary>
			/// Forwards a C# call to the Java listener's onConnectFailure.
			/// </summary>
			public unsafe void OnConnectFailure (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1)
			{
				// Looked up against this object's runtime class with the exact JNI descriptor.
				if (id_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == IntPtr.Zero)
					id_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNIEnv.GetMethodID (class_ref, "onConnectFailure", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V");
				// Two slots, call then exception, matching the descriptor.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The exception is a Java throwable, so its handle is read through
				// Java.Lang.Throwable. A null exception becomes a null Java reference.
				__args [1] = new JValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p1).Handle);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onConnectFailure_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_, __args);
			}

			/// <summary>
			/// Cache for the onConnected callback, which takes a single call argument.
			/// </summary>
			static Delegate cb_onConnected_Lcom_twilio_voice_Call_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the handler name in the interface's Register attribute.
			/// </summary>
			static Delegate GetOnConnected_Lcom_twilio_voice_Call_Handler ()
			{
				// Built on the first request only.
				if (cb_onConnected_Lcom_twilio_voice_Call_ == null)
					cb_onConnected_Lcom_twilio_voice_Call_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnConnected_Lcom_twilio_voice_Call_);
				return cb_onConnected_Lcom_twilio_voice_Call_;
			}

			/// <summary>
			/// Wraps the call handle and forwards it to the C# listener's OnConnected.
			/// </summary>
			static void n_OnConnected_Lcom_twilio_voice_Call_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnConnected (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached onConnected method ID, resolved on first use.
			/// </summary>
			IntPtr id_onConnected_Lcom_twilio_voice_Call_;
			public unsafe void OnConnected (global::TwilioVoice.Call p0)
			{
				// Looked up lazily against class_ref.
				if (id_onConnected_Lcom_twilio_voice_Call_ == IntPtr.Zero)
					id_onConnected_Lcom_twilio_voice_Call_ = JNIEnv.GetMethodID (class_ref, "onConnected", "(Lcom/twilio/voice/Call;)V");
				// One slot for the call handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Borrowed handles only, so nothing needs freeing after the call.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onConnected_Lcom_twilio_voice_Call_, __args);
			}

			/// <summary>
			/// Cache for the onDisconnected callback, which receives the call and a CallException.
			/// </summary>
			static Delegate cb_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the handler name in the interface's Register attribute.
			/// </summary>
			static Delegate GetOnDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler ()
			{
				// Lazy creation, as with the other listener callbacks.
				if (cb_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == null)
					cb_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_);
				return cb_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			}

			/// <summary>
			/// Wraps both handles without ownership and forwards them to the C# listener's
			/// OnDisconnected.
			/// </summary>
			static void n_OnDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.CallException p1 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CallException> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnDisconnected (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached onDisconnected method ID for this instance.
			/// </summary>
			IntPtr id_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			public unsafe void OnDisconnected (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1)
			{
				// Resolved only when zero, against the wrapped object's class.
				if (id_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == IntPtr.Zero)
					id_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNIEnv.GetMethodID (class_ref, "onDisconnected", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V");
				// Call first, exception second, as in the descriptor.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// A null exception is passed through as a null Java reference.
				__args [1] = new JValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p1).Handle);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDisconnected_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_, __args);
			}

			/// <summary>
			/// Cache for the onReconnected callback.
			/// </summary>
			static Delegate cb_onReconnected_Lcom_twilio_voice_Call_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the handler name in the Register attribute on OnReconnected.
			/// </summary>
			static Delegate GetOnReconnected_Lcom_twilio_voice_Call_Handler ()
			{
				// Built on the first request and then reused.
				if (cb_onReconnected_Lcom_twilio_voice_Call_ == null)
					cb_onReconnected_Lcom_twilio_voice_Call_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnReconnected_Lcom_twilio_voice_Call_);
				return cb_onReconnected_Lcom_twilio_voice_Call_;
			}

			/// <summary>
			/// Wraps the call handle and forwards it to the C# listener.
			/// </summary>
			static void n_OnReconnected_Lcom_twilio_voice_Call_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnReconnected (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached onReconnected method ID, resolved on first use.
			/// </summary>
			IntPtr id_onReconnected_Lcom_twilio_voice_Call_;
			public unsafe void OnReconnected (global::TwilioVoice.Call p0)
			{
				// Looked up against this object's class with the "(Lcom/twilio/voice/Call;)V"
				// descriptor.
				if (id_onReconnected_Lcom_twilio_voice_Call_ == IntPtr.Zero)
					id_onReconnected_Lcom_twilio_voice_Call_ = JNIEnv.GetMethodID (class_ref, "onReconnected", "(Lcom/twilio/voice/Call;)V");
				// One slot for the call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Direct call into the Java listener's onReconnected.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onReconnected_Lcom_twilio_voice_Call_, __args);
			}

			/// <summary>
			/// Cache for the onReconnecting callback, which receives the call and a CallException.
			/// </summary>
			static Delegate cb_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the handler name in the interface's Register attribute.
			/// </summary>
			static Delegate GetOnReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_Handler ()
			{
				// Created once, as with the other handler caches.
				if (cb_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == null)
					cb_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_);
				return cb_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			}

			/// <summary>
			/// Wraps the call and exception without ownership and forwards them to OnReconnecting.
			/// </summary>
			static void n_OnReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.CallException p1 = global::Java.Lang.Object.GetObject<global::TwilioVoice.CallException> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnReconnecting (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached onReconnecting method ID for this instance.
			/// </summary>
			IntPtr id_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_;
			public unsafe void OnReconnecting (global::TwilioVoice.Call p0, global::TwilioVoice.CallException p1)
			{
				// Resolved lazily against class_ref.
				if (id_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ == IntPtr.Zero)
					id_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_ = JNIEnv.GetMethodID (class_ref, "onReconnecting", "(Lcom/twilio/voice/Call;Lcom/twilio/voice/CallException;)V");
				// Two slots in descriptor order: call, then exception.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The exception handle is read through Java.Lang.Throwable; null stays null.
				__args [1] = new JValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p1).Handle);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onReconnecting_Lcom_twilio_voice_Call_Lcom_twilio_voice_CallException_, __args);
			}

			/// <summary>
			/// Cache for the onRinging callback.
			/// </summary>
			static Delegate cb_onRinging_Lcom_twilio_voice_Call_;
#pragma warning disable 0169
			/// <summary>
			/// Resolved through the handler name in the Register attribute on OnRinging.
			/// </summary>
			static Delegate GetOnRinging_Lcom_twilio_voice_Call_Handler ()
			{
				// Built on the first request only.
				if (cb_onRinging_Lcom_twilio_voice_Call_ == null)
					cb_onRinging_Lcom_twilio_voice_Call_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnRinging_Lcom_twilio_voice_Call_);
				return cb_onRinging_Lcom_twilio_voice_Call_;
			}

			/// <summary>
			/// Wraps the call handle and forwards it to the C# listener's OnRinging.
			/// </summary>
			static void n_OnRinging_Lcom_twilio_voice_Call_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::TwilioVoice.Call.IListener __this = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TwilioVoice.Call p0 = global::Java.Lang.Object.GetObject<global::TwilioVoice.Call> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnRinging (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached onRinging method ID, zero until first use.
			/// </summary>
			IntPtr id_onRinging_Lcom_twilio_voice_Call_;
			public unsafe void OnRinging (global::TwilioVoice.Call p0)
			{
				// Looked up against the wrapped object's runtime class.
				if (id_onRinging_Lcom_twilio_voice_Call_ == IntPtr.Zero)
					id_onRinging_Lcom_twilio_voice_Call_ = JNIEnv.GetMethodID (class_ref, "onRinging", "(Lcom/twilio/voice/Call;)V");
				// One slot for the call handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Calls the Java listener's onRinging directly; there are no local references to
				// free afterwards.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onRinging_Lcom_twilio_voice_Call_, __args);
			}

		}

		/// <since version="2.0.0" />
		/// <java-name>com/twilio/voice/Call$Score</java-name>
		[global::Android.Runtime.Register ("com/twilio/voice/Call$Score", DoNotGenerateAcw=true)]
		public sealed class Score : global::Java.Lang.Enum {
			/// <summary>
			/// Member table for the Java enum Call$Score, which is passed as the first argument of
			/// PostFeedback.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call$Score", typeof (global::TwilioVoice.Call.Score));

			/// <summary>
			/// Each Score constant is read from the Java static field of the same name and wrapped,
			/// taking over the local reference.
			/// </summary>
			[global::Android.Runtime.Register ("FIVE")]
			public static global::TwilioVoice.Call.Score Five {
				get {
					// The key pairs FIVE with the Call$Score type descriptor.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("FIVE.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("FOUR")]
			public static global::TwilioVoice.Call.Score Four {
				get {
					// Same JNI static field read as the other scores.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("FOUR.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>Not reported on the Twilio 1-5 scale.</para>
			/// </summary>
			/// <since version="2.0.0" />
			/// <java-name>NOT_REPORTED</java-name>
			[global::Android.Runtime.Register ("NOT_REPORTED")]
			public static global::TwilioVoice.Call.Score NotReported {
				get {
					// The Score to pass when no rating is given. Its Value comes from the Java
					// enum.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("NOT_REPORTED.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("ONE")]
			public static global::TwilioVoice.Call.Score One {
				get {
					// Fetched from Java on every read.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("ONE.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("THREE")]
			public static global::TwilioVoice.Call.Score Three {
				get {
					// Same static field lookup through the Score table.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("THREE.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("TWO")]
			public static global::TwilioVoice.Call.Score Two {
				get {
					// Same pattern as the other Score constants.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (_members.StaticFields.GetObjectValue ("TWO.Lcom/twilio/voice/Call$Score;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Returns the Call$Score class handle held by _members; callers must not delete it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// This enum's own member table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports Call$Score as the Java class of this binding.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed type registered with the Score table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal constructor used when a Java Score value is wrapped.
			/// </summary>
			internal Score (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Calls Java's getValue on this constant and returns its int unchanged. The numbers
			/// belong to the Java enum, not to this wrapper.
			/// </summary>
			public unsafe int Value {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.Score']/method[@name='getValue' and count(parameter)=0]"
				[global::Android.Runtime.Register ("getValue", "()I", "")]
				get {
					// Dispatched through InvokeAbstractInt32Method, so each constant's own
					// getValue runs.
					return _members.InstanceMethods.InvokeAbstractInt32Method ("getValue.()I", this, null);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.Score']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/Call$Score;", "")]
			public static unsafe global::TwilioVoice.Call.Score ValueOf (string name)
			{
				// Temporary Java string for the name; it is freed in finally.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					// Java's enum valueOf needs an exact constant name such as FIVE; any other
					// name makes Java throw.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/twilio/voice/Call$Score;", __args);
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.Score> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.Score']/method[@name='values' and count(parameter)=0"]
			[global::Android.Runtime.Register ("values", "()[Lcom/twilio/voice/Call$Score;", "")]
			public static unsafe global::TwilioVoice.Call.Score[] Values ()
			{
				// Returns every Score constant in Java declaration order as a managed array.
				return (global::TwilioVoice.Call.Score[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/twilio/voice/Call$Score;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::TwilioVoice.Call.Score));
			}

		}

		/// <since version="2.0.0" />
		/// <java-name>com/twilio/voice/Call$State</java-name>
		[global::Android.Runtime.Register ("com/twilio/voice/Call$State", DoNotGenerateAcw=true)]
		public sealed class State : global::Java.Lang.Enum {
			/// <summary>
			/// Member table for Call$State, the type that GetState returns.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/Call$State", typeof (global::TwilioVoice.Call.State));

			/// <summary>
			/// Each State constant is read from the Java static field of the same name. Compare
			/// GetState results against these values.
			/// </summary>
			[global::Android.Runtime.Register ("CONNECTED")]
			public static global::TwilioVoice.Call.State Connected {
				get {
					// The key pairs CONNECTED with the Call$State type descriptor.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.StaticFields.GetObjectValue ("CONNECTED.Lcom/twilio/voice/Call$State;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("CONNECTING")]
			public static global::TwilioVoice.Call.State Connecting {
				get {
					// Fetched from Java on every read, with no caching here.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.StaticFields.GetObjectValue ("CONNECTING.Lcom/twilio/voice/Call$State;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("DISCONNECTED")]
			public static global::TwilioVoice.Call.State Disconnected {
				get {
					// Same static field read as the other states.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.StaticFields.GetObjectValue ("DISCONNECTED.Lcom/twilio/voice/Call$State;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// <para>The call has lost the media connection path and we are actively waiting for a media path to be regained.</para>
			/// </summary>
			/// <since version="3.3.0" />
			/// <java-name>RECONNECTING</java-name>
			[global::Android.Runtime.Register ("RECONNECTING")]
			public static global::TwilioVoice.Call.State Reconnecting {
				get {
					// Same JNI lookup as the other State constants.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.StaticFields.GetObjectValue ("RECONNECTING.Lcom/twilio/voice/Call$State;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("RINGING")]
			public static global::TwilioVoice.Call.State Ringing {
				get {
					// Same static field access through the State table.
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (_members.StaticFields.GetObjectValue ("RINGING.Lcom/twilio/voice/Call$State;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Returns the Call$State class handle held by _members; callers must not delete it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// This enum's own member table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports Call$State as the Java class of this binding.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed type registered with the State table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal constructor used when GetState or another Java value is wrapped as a State.
			/// </summary>
			internal State (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.State']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/Call$State;", "")]
			public static unsafe global::TwilioVoice.Call.State ValueOf (string name)
			{
				// Temporary Java string for the name; it is freed in finally whatever the call
				// does.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					// The static Java valueOf needs an exact, case-sensitive constant name such as
					// RINGING; Java throws for any other name.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/twilio/voice/Call$State;", __args);
					return global::Java.Lang.Object.GetObject<global::TwilioVoice.Call.State> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='Call.State']/method[@name='values' and count(parameter)=0"]
			[global::Android.Runtime.Register ("values", "()[Lcom/twilio/voice/Call$State;", "")]
			public static unsafe global::TwilioVoice.Call.State[] Values ()
			{
				// Converts the Java values() array into a managed State array, keeping the Java
				// declaration order.
				return (global::TwilioVoice.Call.State[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/twilio/voice/Call$State;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::TwilioVoice.Call.State));
			}

		}

	}
}
