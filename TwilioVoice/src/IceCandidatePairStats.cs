using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TwilioVoice
{
    /// <summary>
    /// This class is a view over a Java stats object. Each property reads or writes the Java field
    /// directly on every access, so two reads can differ if the underlying Java object changes
    /// between them.
    /// </summary>
    [Register("com/twilio/voice/IceCandidatePairStats", DoNotGenerateAcw = true)]
    public class IceCandidatePairStats : Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/twilio/voice/IceCandidatePairStats", typeof(IceCandidatePairStats));
        /// <summary>
        /// Whether this candidate pair is currently active in an ICE session
        /// </summary>
        [Register("activeCandidatePair")]
        public bool ActiveCandidatePair
        {
            get
            {
                // The ".Z" suffix is the JNI descriptor for boolean. If the name or type letter
                // does not match the Java field exactly, the access fails at run time.
                return _members.InstanceFields.GetBooleanValue("activeCandidatePair.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("activeCandidatePair.Z", this, value);
            }
        }

        /// <summary>
        /// The available incoming bitrate estimate measured in bits per second
        /// </summary>
        [Register("availableIncomingBitrate")]
        public double AvailableIncomingBitrate
        {
            get
            {
                // ".D" selects a Java double field. The value is in bits per second, so for
                // example 1500000.0 means 1.5 Mbit/s.
                return _members.InstanceFields.GetDoubleValue("availableIncomingBitrate.D", this);
            }
            set
            {
                _members.InstanceFields.SetValue("availableIncomingBitrate.D", this, value);
            }
        }

        /// <summary>
        /// The available outgoing bitrate estimate measured in bits per second
        /// </summary>
        [Register("availableOutgoingBitrate")]
        public double AvailableOutgoingBitrate
        {
            get
            {
                return _members.InstanceFields.GetDoubleValue("availableOutgoingBitrate.D", this);
            }
            set
            {
                _members.InstanceFields.SetValue("availableOutgoingBitrate.D", this, value);
            }
        }

        /// <summary>
        /// The number of bytes received for this candidate pair
        /// </summary>
        [Register("bytesReceived")]
        public long BytesReceived
        {
            get
            {
                // ".J" is the JNI descriptor for a Java long, which is why the managed type is
                // long and not int.
                return _members.InstanceFields.GetInt64Value("bytesReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("bytesReceived.J", this, value);
            }
        }

        /// <summary>
        /// the number of bytes sent for this candidate pair
        /// </summary>
        [Register("bytesSent")]
        public long BytesSent
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("bytesSent.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("bytesSent.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND requests received with USE-CANDIDATE attributes
        /// </summary>
        [Register("consentRequestsReceived")]
        public long ConsentRequestsReceived
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("consentRequestsReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("consentRequestsReceived.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND requests sent with the USE-CANDIDATE attribute
        /// </summary>
        [Register("consentRequestsSent")]
        public long ConsentRequestsSent
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("consentRequestsSent.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("consentRequestsSent.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND responses received for requests sent with the USE-CANDIDATE attribute
        /// </summary>
        [Register("consentResponsesReceived")]
        public long ConsentResponsesReceived
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("consentResponsesReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("consentResponsesReceived.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND requests with USE-CANDIDATE attributes to which a STUN BIND OK response was sent
        /// </summary>
        [Register("consentResponsesSent")]
        public long ConsentResponsesSent
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("consentResponsesSent.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("consentResponsesSent.J", this, value);
            }
        }

        /// <summary>
        /// The latest round trip time measured in seconds
        /// </summary>
        [Register("currentRoundTripTime")]
        public double CurrentRoundTripTime
        {
            get
            {
                // The value is in seconds, not milliseconds, so an RTT of 0.045 means 45 ms.
                return _members.InstanceFields.GetDoubleValue("currentRoundTripTime.D", this);
            }
            set
            {
                _members.InstanceFields.SetValue("currentRoundTripTime.D", this, value);
            }
        }

        /// <summary>
        /// The ID of the local candidate associated with this candidate pair
        /// </summary>
        [Register("localCandidateId")]
        public string LocalCandidateId
        {
            get
            {
                // The field's local reference is converted into a managed string and then
                // released. A null Java field comes back as a null string.
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("localCandidateId.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // A temporary Java string is created for the store and deleted in the finally
                // block. The field keeps its own reference to the string, so freeing this local
                // reference does not clear the field.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("localCandidateId.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The IP of the local candidate associated with this candidate pair
        /// </summary>
        [Register("localCandidateIp")]
        public string LocalCandidateIp
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("localCandidateIp.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("localCandidateIp.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Whether this candidate pair has been nominated by the controlling agent
        /// </summary>
        [Register("nominated")]
        public bool Nominated
        {
            get
            {
                return _members.InstanceFields.GetBooleanValue("nominated.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("nominated.Z", this, value);
            }
        }

        /// <summary>
        /// The priority of this candidate pair
        /// </summary>
        [Register("priority")]
        public long Priority
        {
            get
            {
                // This is a 64-bit value, unlike IceCandidateStats.Priority, which is a 32-bit
                // int. Values from the two classes are not interchangeable without checking their
                // range.
                return _members.InstanceFields.GetInt64Value("priority.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("priority.J", this, value);
            }
        }

        /// <summary>
        /// Whether the candidate pair received STUN connectivity check requests
        /// </summary>
        [Register("readable")]
        public bool Readable
        {
            get
            {
                return _members.InstanceFields.GetBooleanValue("readable.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("readable.Z", this, value);
            }
        }

        /// <summary>
        /// The network protocol used by the relay candidate in this pair (TCP or TLS)
        /// </summary>
        [Register("relayProtocol")]
        public string RelayProtocol
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("relayProtocol.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("relayProtocol.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The ID of the remote candidate associated with this candidate pair
        /// </summary>
        [Register("remoteCandidateId")]
        public string RemoteCandidateId
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("remoteCandidateId.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("remoteCandidateId.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The IP of the remote candidate associated with this candidate pair
        /// </summary>
        [Register("remoteCandidateIp")]
        public string RemoteCandidateIp
        {
            get
            {
                return JNIEnv.GetString(_members.InstanceFields.GetObjectValue("remoteCandidateIp.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    _members.InstanceFields.SetValue("remoteCandidateIp.Ljava/lang/String;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The number of STUN BIND requests received
        /// </summary>
        [Register("requestsReceived")]
        public long RequestsReceived
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("requestsReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("requestsReceived.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND requests sent
        /// </summary>
        [Register("requestsSent")]
        public long RequestsSent
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("requestsSent.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("requestsSent.J", this, value);
            }
        }

        /// <summary>
        /// The number of STUN BIND responses received
        /// </summary>
        [Register("responsesReceived")]
        public long ResponsesReceived
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("responsesReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("responsesReceived.J", this, value);
            }
        }

        /// <summary>
        /// The number of times bytes received have been retransmitted over this candidate pair
        /// </summary>
        [Register("retransmissionsReceived")]
        public long RetransmissionsReceived
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("retransmissionsReceived.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("retransmissionsReceived.J", this, value);
            }
        }

        /// <summary>
        /// The number of times bytes sent have been retransmitted over this candidate pair
        /// </summary>    
        [Register("retransmissionsSent")]
        public long RetransmissionsSent
        {
            get
            {
                return _members.InstanceFields.GetInt64Value("retransmissionsSent.J", this);
            }
            set
            {
                _members.InstanceFields.SetValue("retransmissionsSent.J", this, value);
            }
        }

        /// <summary>
        /// The state of checks on this candidate pair
        /// </summary>
        [Register("state")]
        public IceCandidatePairState State
        {
            get
            {
                // The enum constant is wrapped through GetObject, which releases the local
                // reference. A null Java field gives null.
                return Object.GetObject<IceCandidatePairState>(_members.InstanceFields.GetObjectValue("state.Lcom/twilio/voice/IceCandidatePairState;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // ToLocalJniHandle produces a new local reference to the enum's Java object. It is
                // deleted after the store so that repeated sets do not exhaust the local reference
                // table.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    _members.InstanceFields.SetValue("state.Lcom/twilio/voice/IceCandidatePairState;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The total round trip time in seconds
        /// </summary>
        [Register("totalRoundTripTime")]
        public double TotalRoundTripTime
        {
            get
            {
                // This is a running sum in seconds. Dividing it by the number of responses
                // received gives a mean, for example 0.9 s over 20 responses is 0.045 s.
                return _members.InstanceFields.GetDoubleValue("totalRoundTripTime.D", this);
            }
            set
            {
                _members.InstanceFields.SetValue("totalRoundTripTime.D", this, value);
            }
        }

        /// <summary>
        /// The ID of the transport for this candidate pair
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
        /// Whether the candidate pair sent STUN connectivity check requests.
        /// </summary>
        [Register("writeable")]
        public bool Writeable
        {
            get
            {
                return _members.InstanceFields.GetBooleanValue("writeable.Z", this);
            }
            set
            {
                _members.InstanceFields.SetValue("writeable.Z", this, value);
            }
        }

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
        /// The runtime uses this constructor to wrap Java instances. It is protected because these
        /// stats objects come from the Java side and cannot be built from managed code.
        /// </summary>
        protected IceCandidatePairStats(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
