// Stand-in for Android.Runtime (Mono.Android's JNI layer: JNIEnv, Register, JavaList, JavaSet,
// peer handles). No JVM exists: JNI calls do nothing and return defaults. A handle is only a key
// in the peer table below, so a managed peer keeps a non-zero Handle until it is disposed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        /// <summary>
        /// The signature and connector arguments are dropped here, so only Name is kept;
        /// Mono.Android's RegisterAttribute also stores them in its Signature and Connector
        /// properties.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PreserveAttribute : Attribute
    {
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public struct JValue
    {
        readonly long value;
        public JValue(IntPtr value) { this.value = (long)value; }
        public JValue(IJavaObject value) { this.value = (long)(value?.Handle ?? IntPtr.Zero); }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate it is given; in Mono.Android it wraps the delegate so that managed
        /// exceptions thrown during a JNI callback are marshalled.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static unsafe class JNIEnv
    {
        static long lastHandle;
        static readonly ConcurrentDictionary<IntPtr, WeakReference<object>> peers = new ConcurrentDictionary<IntPtr, WeakReference<object>>();
        static readonly ConcurrentDictionary<string, IntPtr> staticFields = new ConcurrentDictionary<string, IntPtr>();
        static readonly ConcurrentDictionary<IntPtr, object> staticPeers = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<IntPtr, string> staticNames = new ConcurrentDictionary<IntPtr, string>();

        internal static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref lastHandle));
        internal static void AddPeer(IntPtr handle, object peer) => peers[handle] = new WeakReference<object>(peer);
        internal static void RemovePeer(IntPtr handle) => peers.TryRemove(handle, out _);

        /// <summary>One handle per static field, e.g. an enum constant; its Java name is kept.</summary>
        internal static IntPtr StaticFieldHandle(string jniType, string encodedMember) => staticFields.GetOrAdd(jniType + "." + encodedMember, key =>
        {
            var handle = NewHandle();
            staticNames[handle] = encodedMember.Substring(0, encodedMember.IndexOf('.'));
            return handle;
        });

        internal static string StaticFieldName(IntPtr handle) => staticNames.TryGetValue(handle, out var name) ? name : null;

        /// <summary>The live peer of a handle; a static field's peer is made on first use as the asked type.</summary>
        internal static object GetPeer(IntPtr handle, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            if (peers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer))
                return peer;
            if (!staticNames.ContainsKey(handle) || type.IsAbstract || type.IsInterface)
                return null;
            return staticPeers.GetOrAdd(handle, h => Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { h, JniHandleOwnership.DoNotTransfer }, null));
        }

        public static IntPtr NewString(string text) => IntPtr.Zero;
        public static string GetString(IntPtr value, JniHandleOwnership transfer) => null;
        public static IntPtr ToLocalJniHandle(Java.Lang.Object value) => value?.Handle ?? IntPtr.Zero;
        public static Array GetArray(IntPtr arrayHandle, JniHandleOwnership transfer, Type elementType) => null;
        public static void DeleteLocalRef(IntPtr handle) { }
        public static void DeleteGlobalRef(IntPtr handle) { }
        /// <summary>
        /// Returns the same handle; a real JNI global reference is a separate reference from the
        /// local one it is made from.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        public static IntPtr GetObjectClass(IntPtr handle) => IntPtr.Zero;
        /// <summary>
        /// Always true, whatever the handle or class; real JNI asks the JVM and gives false for an
        /// object of another class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr handle, IntPtr klass) => true;
        public static string GetClassNameFromInstance(IntPtr handle) => null;
        public static IntPtr GetMethodID(IntPtr klass, string name, string signature) => IntPtr.Zero;
        public static IntPtr GetStaticMethodID(IntPtr klass, string name, string signature) => IntPtr.Zero;
        public static IntPtr GetFieldID(IntPtr klass, string name, string signature) => IntPtr.Zero;
        public static void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* args) { }
        public static IntPtr CallStaticObjectMethod(IntPtr klass, IntPtr methodId) => IntPtr.Zero;
        public static IntPtr CallStaticObjectMethod(IntPtr klass, IntPtr methodId, JValue* args) => IntPtr.Zero;
        public static int GetIntField(IntPtr handle, IntPtr fieldId) => 0;
        public static long GetLongField(IntPtr handle, IntPtr fieldId) => 0;
        public static float GetFloatField(IntPtr handle, IntPtr fieldId) => 0;
        public static void SetField(IntPtr handle, IntPtr fieldId, int value) { }
        public static void SetField(IntPtr handle, IntPtr fieldId, long value) { }
        public static void SetField(IntPtr handle, IntPtr fieldId, float value) { }
        public static IntPtr StartCreateInstance(string jniClassName, string signature) => NewHandle();
        public static void FinishCreateInstance(IntPtr instance, string signature) { }
    }

    /// <summary>A Java list as seen from C#: a plain list; from a JNI handle, none (no JVM).</summary>
    public class JavaList<T> : List<T>
    {
        /// <summary>
        /// Gives null for every handle, zero included; Mono.Android wraps a non-zero handle in a
        /// JavaList over the Java list.
        /// </summary>
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => null;
        public static IntPtr ToLocalJniHandle(IList<T> items) => IntPtr.Zero;
    }

    public class JavaSet<T> : HashSet<T>
    {
        public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => null;
        public static IntPtr ToLocalJniHandle(ICollection<T> items) => IntPtr.Zero;
    }

    // Marshalling delegate shapes the generated bindings name (P pointer, L object, I int, Z bool, V void).
    public delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
    public delegate bool _JniMarshal_PP_Z(IntPtr jnienv, IntPtr klass);
    public delegate int _JniMarshal_PP_I(IntPtr jnienv, IntPtr klass);
    public delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
    public delegate IntPtr _JniMarshal_PPI_L(IntPtr jnienv, IntPtr klass, int p0);
    public delegate IntPtr _JniMarshal_PPL_L(IntPtr jnienv, IntPtr klass, IntPtr p0);
    public delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
    public delegate void _JniMarshal_PPZ_V(IntPtr jnienv, IntPtr klass, bool p0);
    public delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
}
