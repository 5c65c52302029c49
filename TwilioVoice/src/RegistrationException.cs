/*
 * Wraps the Java RegistrationException class, a subclass of VoiceException, so it can surface in
 * managed code. Its only constructor takes an existing Java reference, so each instance stands for
 * an exception object created on the Java side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.voice']/class[@name='RegistrationException']"
	[global::Android.Runtime.Register ("com/twilio/voice/RegistrationException", DoNotGenerateAcw=true)]
	public class RegistrationException : global::TwilioVoice.VoiceException {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/RegistrationException", typeof (RegistrationException));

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

		protected RegistrationException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
