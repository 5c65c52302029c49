/*
 * Wraps a Java statistics object describing one ICE candidate, exposing each Java field as a
 * read-write property that reads or writes the field through JNI on every access rather than
 * keeping a managed copy. All field access goes through one static member table, keyed by field
 * name plus JNI type descriptor. Strings cross the boundary as temporary local references that are
 * released after each write, while booleans and ints are passed by value. Instances either wrap an
 * existing Java object through the protected constructor or create a new one through the public
 * nine-argument constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TwilioVoice
{
    [Register("com/twilio/voice/IceCandidateStats", DoNotGenerateAcw = true)]
    public class IceCandidateStats : Object
    {
        /// <summary>
        /// One member table per class, shared by all instances, that looks up field and method IDs
        /// on the Java class; each key below must match the Java declaration exactly, or the lookup
        /// fails at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/twilio/voice/IceCandidateStats", typeof(IceCandidateStats));

        /// <summary>
        /// The type of this candidate
        /// </summary>
        [Register("candidateType")]
        public string CandidateType
        {
            get
            {
                // The key is the field name, a dot, then its JNI descriptor; the field value
                // arrives as a local reference, and TransferLocalRef lets GetString convert it to
                // a managed string and release that reference.
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("candidateType.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // NewString makes a Java copy of the managed string and returns a local reference
                // to it, which the field write stores; once stored, the Java field keeps the
                // string reachable on its own.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("candidateType.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    // Deleting in finally frees the slot in the JNI local reference table even
                    // when SetValue throws, so repeated writes on one thread do not pile up
                    // references.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Show whether this candidate has been deleted.
        /// </summary>
        [Register("deleted")]
        public bool Deleted
        {
            get
            {
                // Primitive fields need no reference handling: descriptor Z marks a Java boolean,
                // read and written by value.
                return _members.InstanceFields.GetBooleanValue("deleted.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("deleted.Z", this, value);
            }
        }

        /// <summary>
        /// The IP of this candidate
        /// </summary>
        [Register("ip")]
        public string Ip
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("ip.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("ip.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Whether this candidate is the connection candidate to the remote candidate
        /// </summary>
        [Register("isRemote")]
        public bool IsRemote
        {
            get
            {
                return _members.InstanceFields.GetBooleanValue("isRemote.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("isRemote.Z", this, value);
            }
        }

        /// <summary>
        /// The port number of this candidate
        /// </summary>
        [Register("port")]
        public int Port
        {
            get
            {
                return _members.InstanceFields.GetInt32Value("port.I", this);
            }
            set
            {
                _members.InstanceFields.SetValue("port.I", this, value);
            }
        }

        /// <summary>
        /// The priority of this candidate
        /// </summary>
        [Register("priority")]
        public int Priority
        {
            get
            {
                // A 32-bit int here, unlike the candidate pair statistics, whose priority uses
                // descriptor J and is read as a long.
                return _members.InstanceFields.GetInt32Value("priority.I", this);
            }
            set
            {
                _members.InstanceFields.SetValue("priority.I", this, value);
            }
        }

        /// <summary>
        /// The protocol used by this candidate (UDP, TCP, TLS)
        /// </summary>
        [Register("protocol")]
        public string Protocol
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("protocol.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("protocol.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The ID of the transport that this candidate was generated on
        /// </summary>
        [Register("transportId")]
        public string TransportId
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("transportId.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("transportId.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The URL of the STUN or TURN server to which this candidate is an alias
        /// </summary>
        [Register("url")]
        public string Url
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("url.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("url.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The JNI handle of the Java class, taken from the member table; new hides the base class
        /// member of the same name.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// Both threshold members give the base class this type's Java class and managed type,
        /// taken from the same member table so they always agree with it.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer tells whether this wrapper takes over the
        /// incoming reference or leaves it with the caller.
        /// </summary>
        protected IceCandidateStats(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }


        [Register(".ctor", "(Ljava/lang/String;ZLjava/lang/String;ILjava/lang/String;Ljava/lang/String;ILjava/lang/String;Z)V", "")]
        public unsafe IceCandidateStats(string transportId, bool isRemote, string ip, int port, string protocol, string candidateType, int priority, string url, bool deleted)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base is called with a zero handle, so Handle is normally still zero here; if a
            // handle is already set, the constructor returns without creating a second Java
            // object.
            if (Handle != IntPtr.Zero)
                return;

            // All five strings are turned into Java local references before the try block, and
            // each one is released in the finally block after the call.
            IntPtr native_transportId = JNIEnv.NewString(transportId);
            IntPtr native_ip = JNIEnv.NewString(ip);
            IntPtr native_protocol = JNIEnv.NewString(protocol);
            IntPtr native_candidateType = JNIEnv.NewString(candidateType);
            IntPtr native_url = JNIEnv.NewString(url);
            try
            {
                // Nine stack slots, one per parameter, filled in signature order from transportId
                // at 0 to deleted at 8; reordering any slot would hand Java a value of the wrong
                // type.
                JniArgumentValue* __args = stackalloc JniArgumentValue[9];
                __args[0] = new JniArgumentValue(native_transportId);
                __args[1] = new JniArgumentValue(isRemote);
                __args[2] = new JniArgumentValue(native_ip);
                __args[3] = new JniArgumentValue(port);
                __args[4] = new JniArgumentValue(native_protocol);
                __args[5] = new JniArgumentValue(native_candidateType);
                __args[6] = new JniArgumentValue(priority);
                __args[7] = new JniArgumentValue(native_url);
                __args[8] = new JniArgumentValue(deleted);
                // GetType() passes the actual runtime type, which may be a subclass; SetHandle
                // then binds this wrapper to the new object and takes over its local reference
                // before FinishCreateInstance completes construction with the same arguments.
                var __r = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;ZLjava/lang/String;ILjava/lang/String;Ljava/lang/String;ILjava/lang/String;Z)V", GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;ZLjava/lang/String;ILjava/lang/String;Ljava/lang/String;ILjava/lang/String;Z)V", this, __args);
            }
            finally
            {
                // Only the temporary string references are deleted here; the new Java object is
                // held by this wrapper through SetHandle, not by these references.
                JNIEnv.DeleteLocalRef(native_transportId);
                JNIEnv.DeleteLocalRef(native_ip);
                JNIEnv.DeleteLocalRef(native_protocol);
                JNIEnv.DeleteLocalRef(native_candidateType);
                JNIEnv.DeleteLocalRef(native_url);
            }
        }
    }
}
