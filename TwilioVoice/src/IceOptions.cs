/*
 * Exposes two Java getters, one returning the ICE servers as a set and one returning the transport
 * policy, as virtual read-only properties that call the Java methods through JNI. Each getter is
 * registered with a connector method that lazily builds a native callback, so a managed subclass
 * that overrides a property can answer when Java calls the getter. The callback finds the managed
 * wrapper for the Java object and converts the property's result back into a Java reference.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TwilioVoice
{
    [Register("com/twilio/voice/IceOptions", DoNotGenerateAcw = true)]
    public class IceOptions : Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/twilio/voice/IceOptions", typeof(IceOptions));
        
        /// <summary>
        /// Callback delegates, each created on first request by its connector method and reused
        /// afterwards.
        /// </summary>
        static Delegate cb_getIceServers;
        static Delegate cb_getIceTransportPolicy;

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

        protected IceOptions(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }


        /// <summary>
        /// Named in the Register attribute on IceServers; it wraps n_GetIceServers with
        /// JNINativeWrapper so it can serve as the native implementation of getIceServers.
        /// </summary>
        static Delegate GetGetIceServersHandler()
        {
            if (cb_getIceServers == null)
                cb_getIceServers = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L) n_GetIceServers);
            return cb_getIceServers;
        }

        static IntPtr n_GetIceServers(IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the JNI caller owns native__this; the managed collection is
            // converted to a new local reference that goes back to Java.
            return JavaSet<IceServer>.ToLocalJniHandle(Object.GetObject<IceOptions>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).IceServers);
        }

        public virtual unsafe ICollection<IceServer> IceServers
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='IceOptions']/method[@name='getIceServers' and count(parameter)=0]"
            [Register("getIceServers", "()Ljava/util/Set;", "GetGetIceServersHandler")]
            get
            {
                // Calls getIceServers virtually on the Java object and takes ownership of the
                // returned local reference, wrapping the Java Set as a managed collection of
                // IceServer.
                return JavaSet<IceServer>.FromJniHandle(_members.InstanceMethods.InvokeVirtualObjectMethod("getIceServers.()Ljava/util/Set;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate GetGetIceTransportPolicyHandler()
        {
            if (cb_getIceTransportPolicy == null)
                cb_getIceTransportPolicy = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L) n_GetIceTransportPolicy);
            return cb_getIceTransportPolicy;
        }

        static IntPtr n_GetIceTransportPolicy(IntPtr jnienv, IntPtr native__this)
        {
            // Same path as n_GetIceServers: find the managed wrapper, read the virtual property,
            // and return its Java peer as a new local reference.
            return JNIEnv.ToLocalJniHandle(Object.GetObject<IceOptions>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).IceTransportPolicy);
        }

        public virtual unsafe IceTransportPolicy IceTransportPolicy
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='IceOptions']/method[@name='getIceTransportPolicy' and count(parameter)=0]"
            [Register("getIceTransportPolicy", "()Lcom/twilio/voice/IceTransportPolicy;", "GetGetIceTransportPolicyHandler")]
            get
            {
                // The returned local reference is taken over and resolved to an IceTransportPolicy
                // wrapper.
                return Object.GetObject<IceTransportPolicy>(_members.InstanceMethods.InvokeVirtualObjectMethod("getIceTransportPolicy.()Lcom/twilio/voice/IceTransportPolicy;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
