/*
 * Gives the abstract Java RemoteTrackStats class a managed counterpart, adding byte and packet
 * counters on top of BaseTrackStats. The counters are Java instance fields, read and written
 * through field IDs that are cached on first use. A protected constructor lets managed subclasses
 * create a new Java object from seven values. The invoker class gives the runtime a concrete type
 * for wrapping Java instances that have no more specific managed type, since the abstract class
 * cannot be instantiated.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteTrackStats']"
	[global::Android.Runtime.Register ("com/twilio/voice/RemoteTrackStats", DoNotGenerateAcw=true)]
	public abstract class RemoteTrackStats : global::TwilioVoice.BaseTrackStats {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/RemoteTrackStats", typeof (RemoteTrackStats));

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
		/// Wraps an existing Java object without creating one; RemoteAudioTrackStats and the
		/// invoker both reach the base through this constructor.
		/// </summary>
		protected RemoteTrackStats (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// "J" is the JNI code for a 64-bit Java long, which matches the managed long property.
		/// </summary>
		static IntPtr id_bytesReceived;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteTrackStats']/field[@name='bytesReceived']"
		[Register ("bytesReceived")]
		public long BytesReceived {
			get {
				if (id_bytesReceived == IntPtr.Zero)
					id_bytesReceived = JNIEnv.GetFieldID (class_ref, "bytesReceived", "J");
				return JNIEnv.GetLongField (Handle, id_bytesReceived);
			}
			set {
				if (id_bytesReceived == IntPtr.Zero)
					id_bytesReceived = JNIEnv.GetFieldID (class_ref, "bytesReceived", "J");
				try {
					JNIEnv.SetField (Handle, id_bytesReceived, value);
				} finally {
				}
			}
		}
		
		static IntPtr id_packetsReceived;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteTrackStats']/field[@name='packetsReceived']"
		[Register ("packetsReceived")]
		public int PacketsReceived {
			get {
				if (id_packetsReceived == IntPtr.Zero)
					id_packetsReceived = JNIEnv.GetFieldID (class_ref, "packetsReceived", "I");
				return JNIEnv.GetIntField (Handle, id_packetsReceived);
			}
			set {
				if (id_packetsReceived == IntPtr.Zero)
					id_packetsReceived = JNIEnv.GetFieldID (class_ref, "packetsReceived", "I");
				try {
					JNIEnv.SetField (Handle, id_packetsReceived, value);
				} finally {
				}
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.twilio.voice']/class[@name='RemoteTrackStats']/constructor[@name='RemoteTrackStats' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='double'] and parameter[6][@type='long'] and parameter[7][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/lang/String;Ljava/lang/String;DJI)V", "")]
		protected unsafe RemoteTrackStats (string trackId, int packetsLost, string codec, string ssrc, double timestamp, long bytesReceived, int packetsReceived) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of the Java constructor: String, int, String, String, double, long,
			// int, returning void. The argument array below must follow the same order.
			const string __id = "(Ljava/lang/String;ILjava/lang/String;Ljava/lang/String;DJI)V";

			// A non-zero handle means a Java object is already bound to this instance, so creating
			// a second one is skipped.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Each string becomes a Java local reference here and is deleted in the finally block,
			// whether or not construction succeeds.
			global::System.IntPtr native_trackId = JNIEnv.NewString (trackId);
			global::System.IntPtr native_codec = JNIEnv.NewString (codec);
			global::System.IntPtr native_ssrc = JNIEnv.NewString (ssrc);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				__args [0] = new JniArgumentValue (native_trackId);
				__args [1] = new JniArgumentValue (packetsLost);
				__args [2] = new JniArgumentValue (native_codec);
				__args [3] = new JniArgumentValue (native_ssrc);
				__args [4] = new JniArgumentValue (timestamp);
				__args [5] = new JniArgumentValue (bytesReceived);
				__args [6] = new JniArgumentValue (packetsReceived);
				// Passing the runtime type lets a managed subclass get a Java object of its own
				// type. SetHandle takes ownership of the new reference before FinishCreateInstance
				// completes construction with the same arguments.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_trackId);
				JNIEnv.DeleteLocalRef (native_codec);
				JNIEnv.DeleteLocalRef (native_ssrc);
			}
		}
		
	}
	
	[global::Android.Runtime.Register ("com/twilio/voice/RemoteTrackStats", DoNotGenerateAcw=true)]
	internal class RemoteTrackStatsInvoker : RemoteTrackStats {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/RemoteTrackStats", typeof (RemoteTrackStatsInvoker));

		public RemoteTrackStatsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
	}
}
