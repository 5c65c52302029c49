using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TwilioVoice
{
    /// <summary>
    /// Binds the Java enum of candidate pair check states. Each constant is fetched from the Java
    /// class on every access, so code should compare states by value rather than assume each read
    /// returns one shared managed instance.
    /// </summary>
    [Register("com/twilio/voice/IceCandidatePairState", DoNotGenerateAcw = true)]
    public sealed class IceCandidatePairState : Java.Lang.Enum
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/twilio/voice/IceCandidatePairState", typeof(IceCandidatePairState));

        /// <summary>
        /// The state of a connectivity check where the requests reached the peer and generated a success response, but the remote peer didn't send back a success response.
        /// </summary>
        [Register("STATE_FAILED")]
        public static IceCandidatePairState StateFailed
        {
            get
            {
                // The static field reference comes back as a local reference, and TransferLocalRef
                // hands it to the managed peer, which then frees it. Changing this to
                // DoNotTransfer would leak one local reference per read.
                return Object.GetObject<IceCandidatePairState>(_members.StaticFields.GetObjectValue("STATE_FAILED.Lcom/twilio/voice/IceCandidatePairState;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The state of a connectivity check that has not been performed
        /// </summary>
        [Register("STATE_FROZEN")]
        public static IceCandidatePairState StateFrozen
        {
            get
            {
                return Object.GetObject<IceCandidatePairState>(_members.StaticFields.GetObjectValue("STATE_FROZEN.Lcom/twilio/voice/IceCandidatePairState;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The state of a connectivity check for which the request has been sent but the response has not been received
        /// </summary>
        [Register("STATE_IN_PROGRESS")]
        public static IceCandidatePairState StateInProgress
        {
            get
            {
                return Object.GetObject<IceCandidatePairState>(_members.StaticFields.GetObjectValue("STATE_IN_PROGRESS.Lcom/twilio/voice/IceCandidatePairState;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The state of a connectivity check that has produced a valid result.
        /// </summary>
        [Register("STATE_SUCCEEDED")]
        public static IceCandidatePairState StateSucceeded
        {
            get
            {
                return Object.GetObject<IceCandidatePairState>(_members.StaticFields.GetObjectValue("STATE_SUCCEEDED.Lcom/twilio/voice/IceCandidatePairState;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The state of a connectivity check that is ready for processing.
        /// </summary>
        [Register("STATE_WAITING")]
        public static IceCandidatePairState StateWaiting
        {
            get
            {
                return Object.GetObject<IceCandidatePairState>(_members.StaticFields.GetObjectValue("STATE_WAITING.Lcom/twilio/voice/IceCandidatePairState;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This is the JNI class handle that the binding layer uses to look up this type. It must
        /// come from the same members object that resolves fields and methods, or lookups would run
        /// against a different class.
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
        /// The runtime calls this constructor when it wraps an existing Java enum instance. Keep
        /// it, because GetObject cannot create the managed peer without it.
        /// </summary>
        internal IceCandidatePairState(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Returns the enum constant of this type with the specified name. The string must match exactly an identifier used to declare an enum constant in this type. (Extraneous whitespace characters are not permitted.)
        /// </summary>
        [Register("valueOf", "(Ljava/lang/String;)Lcom/twilio/voice/IceCandidatePairState;", "")]
        public static unsafe IceCandidatePairState ValueOf(string name)
        {
            // The name is copied into a new Java string that only this call owns. The finally
            // block frees it whether valueOf returns a value or throws, for example when no
            // constant has that name.
            IntPtr native_name = JNIEnv.NewString(name);
            try
            {
                // There is one argument slot, matching the single String parameter in the valueOf
                // signature. The slot count has to track that signature.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod("valueOf.(Ljava/lang/String;)Lcom/twilio/voice/IceCandidatePairState;", __args);
                return Object.GetObject<IceCandidatePairState>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        /// <summary>
        /// Returns an array containing the constants of this enum type, in the order they are declared.
        /// </summary>
        [Register("values", "()[Lcom/twilio/voice/IceCandidatePairState;", "")]
        public static unsafe IceCandidatePairState[] Values()
        {
            // The returned Java array is copied element by element into a managed array, and its
            // local reference is released by TransferLocalRef. The order follows the Java
            // declaration order, not the order of the properties above.
            return (IceCandidatePairState[])JNIEnv.GetArray(_members.StaticMethods.InvokeObjectMethod("values.()[Lcom/twilio/voice/IceCandidatePairState;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof(IceCandidatePairState));
        }
    }

}
