/*
 * Exposes the Java LogModule enum to managed code over JNI. The constants are read from the Java
 * class's static fields, one property per field. Values and ValueOf call the enum's static values
 * and valueOf methods. Every lookup goes through the shared _members table or the class handle it
 * resolves. Method IDs are fetched once and kept in static fields for later calls.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
	[global::Android.Runtime.Register ("com/twilio/voice/LogModule", DoNotGenerateAcw=true)]
	public sealed class LogModule : global::Java.Lang.Enum {
		/// <summary>
		/// Resolves the Java class by its JNI name and ties it to this managed type; class_ref and
		/// every static field read below depend on it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/LogModule", typeof (LogModule));

		internal static IntPtr class_ref {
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
		/// Only wraps an existing Java enum instance; the transfer value decides whether this
		/// wrapper takes over the reference it is given.
		/// </summary>
		internal LogModule (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr values_method_id;
		[Register ("values", "()[Lcom/twilio/voice/LogModule;", "")]
		public static unsafe global::TwilioVoice.LogModule[] Values ()
		{
			// A zero ID means the static method has not been looked up yet, so the lookup runs on
			// the first call only and later calls reuse it.
			if (values_method_id == IntPtr.Zero)
				values_method_id = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/twilio/voice/LogModule;");
			try {
				// TransferLocalRef hands the array's local reference to GetArray, which turns each
				// Java element into a LogModule wrapper.
				return (global::TwilioVoice.LogModule[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, values_method_id), JniHandleOwnership.TransferLocalRef, typeof (global::TwilioVoice.LogModule));
			} finally {
			}
		}

		static IntPtr valueOf_Ljava_lang_String_;
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/LogModule;", "")]
		public static unsafe global::TwilioVoice.LogModule ValueOf (string name)
		{
			if (valueOf_Ljava_lang_String_ == IntPtr.Zero)
				valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/LogModule;");
			// The managed name becomes a new Java string local reference, which the finally block
			// deletes even if valueOf throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				// As with any Java enum, valueOf throws on the Java side when no constant has
				// exactly this name, so "core" fails where "CORE" succeeds.
				var __rm = JNIEnv.CallStaticObjectMethod  (class_ref, valueOf_Ljava_lang_String_, __args);
				return global::Java.Lang.Object.GetObject<global::TwilioVoice.LogModule> (__rm, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='LogModule']/field[@name='CORE']"
		[Register ("CORE")]
		public static global::TwilioVoice.LogModule Core {
			get {
				// The ID joins the Java field name to its type signature; the field is read again
				// on every access rather than cached.
				const string __id = "CORE.Lcom/twilio/voice/LogModule;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::TwilioVoice.LogModule> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='LogModule']/field[@name='PLATFORM']"
		[Register ("PLATFORM")]
		public static global::TwilioVoice.LogModule Platform {
			get {
				const string __id = "PLATFORM.Lcom/twilio/voice/LogModule;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::TwilioVoice.LogModule> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='LogModule']/field[@name='SIGNALING']"
		[Register ("SIGNALING")]
		public static global::TwilioVoice.LogModule Signaling {
			get {
				const string __id = "SIGNALING.Lcom/twilio/voice/LogModule;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::TwilioVoice.LogModule> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='LogModule']/field[@name='WEBRTC']"
		[Register ("WEBRTC")]
		public static global::TwilioVoice.LogModule Webrtc {
			get {
				const string __id = "WEBRTC.Lcom/twilio/voice/LogModule;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::TwilioVoice.LogModule> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
	}
}
