/*
 * Adds three audio readings to the remote track statistics by reading and writing fields of the
 * underlying Java object through JNI. Each property looks up its field ID on first use and caches
 * it in a static. It then gets or sets the value on this instance's handle. Reads therefore
 * reflect the Java object's current field, and writes change that field.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteAudioTrackStats']"
	[global::Android.Runtime.Register ("com/twilio/voice/RemoteAudioTrackStats", DoNotGenerateAcw=true)]
	public class RemoteAudioTrackStats : global::TwilioVoice.RemoteTrackStats {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/RemoteAudioTrackStats", typeof (RemoteAudioTrackStats));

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

		protected RemoteAudioTrackStats (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Zero means the ID has not been resolved yet; it is looked up against this class, where
		/// the Java field has the int signature "I".
		/// </summary>
		static IntPtr id_audioLevel;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteAudioTrackStats']/field[@name='audioLevel']"
		[Register ("audioLevel")]
		public int AudioLevel {
			get {
				if (id_audioLevel == IntPtr.Zero)
					id_audioLevel = JNIEnv.GetFieldID (class_ref, "audioLevel", "I");
				return JNIEnv.GetIntField (Handle, id_audioLevel);
			}
			set {
				if (id_audioLevel == IntPtr.Zero)
					id_audioLevel = JNIEnv.GetFieldID (class_ref, "audioLevel", "I");
				try {
					// Writes straight into the Java object's field, so Java code holding the same
					// object sees the new value.
					JNIEnv.SetField (Handle, id_audioLevel, value);
				} finally {
				}
			}
		}
		
		static IntPtr id_jitter;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteAudioTrackStats']/field[@name='jitter']"
		[Register ("jitter")]
		public int Jitter {
			get {
				if (id_jitter == IntPtr.Zero)
					id_jitter = JNIEnv.GetFieldID (class_ref, "jitter", "I");
				return JNIEnv.GetIntField (Handle, id_jitter);
			}
			set {
				if (id_jitter == IntPtr.Zero)
					id_jitter = JNIEnv.GetFieldID (class_ref, "jitter", "I");
				try {
					JNIEnv.SetField (Handle, id_jitter, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached ID of a Java float field; the "F" signature must match the Java declaration, or
		/// the JNI field lookup fails.
		/// </summary>
		static IntPtr id_mos;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteAudioTrackStats']/field[@name='mos']"
		[Register ("mos")]
		public float Mos {
			get {
				if (id_mos == IntPtr.Zero)
					id_mos = JNIEnv.GetFieldID (class_ref, "mos", "F");
				// GetFloatField reads the current value on each call, so two reads can differ if
				// the Java object changes in between.
				return JNIEnv.GetFloatField (Handle, id_mos);
			}
			set {
				if (id_mos == IntPtr.Zero)
					id_mos = JNIEnv.GetFieldID (class_ref, "mos", "F");
				try {
					JNIEnv.SetField (Handle, id_mos, value);
				} finally {
				}
			}
		}
		
	}
}
