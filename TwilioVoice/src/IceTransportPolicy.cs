/*
 * Exposes a Java enum with the two constants ALL and RELAY as a managed class. The constant
 * properties read static fields of the Java enum and map each returned handle to a managed peer.
 * ValueOf and Values call the enum's static lookup methods. Instances come only from existing Java
 * handles, through the internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice {
	[global::Android.Runtime.Register ("com/twilio/voice/IceTransportPolicy", DoNotGenerateAcw=true)]
	public sealed class IceTransportPolicy : global::Java.Lang.Enum {

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/IceTransportPolicy", typeof (IceTransportPolicy));

		[Register ("ALL")]
		public static TwilioVoice.IceTransportPolicy All {
			get {
				const string __id = "ALL.Lcom/twilio/voice/IceTransportPolicy;";
				// Each read fetches the static field again; GetObject takes over the local
				// reference and returns the peer for that Java constant.
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<TwilioVoice.IceTransportPolicy> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		[Register ("RELAY")]
		public static TwilioVoice.IceTransportPolicy Relay {
			get {
				const string __id = "RELAY.Lcom/twilio/voice/IceTransportPolicy;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<TwilioVoice.IceTransportPolicy> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Looks up a constant by its exact Java name, so "RELAY" returns the same Java constant as
		/// Relay; for an unknown name the Java call throws.
		/// </summary>
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/IceTransportPolicy;", "")]
		public static unsafe TwilioVoice.IceTransportPolicy ValueOf (string name)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lcom/twilio/voice/IceTransportPolicy;";
			IntPtr native_name = JNIEnv.NewString (name);;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<TwilioVoice.IceTransportPolicy> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/twilio/voice/IceTransportPolicy;", "")]
		public static unsafe TwilioVoice.IceTransportPolicy[] Values ()
		{
			const string __id = "values.()[Lcom/twilio/voice/IceTransportPolicy;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Converts the returned Java array into a managed array of peers in declaration
				// order, taking over and freeing the local array reference.
				return (TwilioVoice.IceTransportPolicy[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (TwilioVoice.IceTransportPolicy));
			} finally {
			}
		}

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

		internal IceTransportPolicy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
