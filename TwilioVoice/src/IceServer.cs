/*
 * Wraps a Java ICE server description that holds a server URL and, optionally, a username and
 * password. Each property reads or writes the Java instance field directly through the shared
 * _members table, converting between managed and Java strings. Each constructor creates the Java
 * object and attaches its handle to this managed peer. Every temporary Java string made on the way
 * in is deleted in a finally block, so a failed call does not leave its local reference behind.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice {
	[global::Android.Runtime.Register ("com/twilio/voice/IceServer", DoNotGenerateAcw=true)]
	public class IceServer : global::Java.Lang.Object {


		/// <summary>
		/// Field ids are the field name plus its JNI type. The getter hands the returned local
		/// reference to GetString, which copies the text and then frees the reference.
		/// </summary>
		[Android.Runtime.Register ("password")]
		public string Password {
			get {
				const string __id = "password.Ljava/lang/String;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return Android.Runtime.JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// The setter makes a new Java string, stores it in the field and then deletes only its
			// own local reference; the field still refers to the string on the Java side.
			set {
				const string __id = "password.Ljava/lang/String;";
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);;
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Same read and write pattern as Password, applied to the serverUrl field.
		/// </summary>
		[Android.Runtime.Register ("serverUrl")]
		public string ServerUrl {
			get {
				const string __id = "serverUrl.Ljava/lang/String;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return Android.Runtime.JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "serverUrl.Ljava/lang/String;";
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);;
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Same pattern again, applied to the username field.
		/// </summary>
		[Android.Runtime.Register ("username")]
		public string Username {
			get {
				const string __id = "username.Ljava/lang/String;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return Android.Runtime.JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "username.Ljava/lang/String;";
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);;
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		/// <summary>
		/// Class handle of the Java type; new hides the inherited member of the same name.
		/// </summary>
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
		/// Wraps an existing Java object. The public constructors call it with a zero handle and
		/// then create the Java object themselves.
		/// </summary>
		protected IceServer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/IceServer", typeof (IceServer));

		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe IceServer (string serverUrl) : this (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already attached, the Java object already exists and is not created a
			// second time.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_serverUrl = JNIEnv.NewString (serverUrl);;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_serverUrl);
				// Creation takes three steps: StartCreateInstance allocates the Java object,
				// SetHandle binds it to this peer and takes over the local reference, and
				// FinishCreateInstance then runs the Java constructor. This way the peer is bound
				// before the Java constructor body runs.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_serverUrl);
			}
		}

		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe IceServer (string serverUrl, string username, string password) : this (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// All three Java strings are made before the try block, and the finally block deletes
			// all three whether or not creation succeeds.
			IntPtr native_serverUrl = JNIEnv.NewString (serverUrl);;
			IntPtr native_username = JNIEnv.NewString (username);;
			IntPtr native_password = JNIEnv.NewString (password);;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_serverUrl);
				__args [1] = new JniArgumentValue (native_username);
				__args [2] = new JniArgumentValue (native_password);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_serverUrl);
				JNIEnv.DeleteLocalRef (native_username);
				JNIEnv.DeleteLocalRef (native_password);
			}
		}

	}
}
