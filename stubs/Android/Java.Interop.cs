// Stand-in for Java.Interop (the JNI member tables the generated bindings call through). No JVM
// exists here: methods do nothing and return defaults; constructors get a fresh peer handle,
// static fields give one stable peer each (so enum constants compare equal) and instance fields
// keep what is written to them.
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>
    /// Unlike Java.Interop, no call here reaches Java: argument values are packed but never read,
    /// and FinishCreateInstance runs no Java constructor.
    /// </summary>
    public interface IJavaPeerable : IDisposable
    {
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    public struct JniArgumentValue
    {
        readonly long value;
        public JniArgumentValue(IntPtr value) { this.value = (long)value; }
        public JniArgumentValue(bool value) { this.value = value ? 1 : 0; }
        public JniArgumentValue(int value) { this.value = value; }
        public JniArgumentValue(long value) { this.value = value; }
        public JniArgumentValue(double value) { this.value = BitConverter.DoubleToInt64Bits(value); }
    }

    public sealed class JniType
    {
        /// <summary>
        /// PeerReference is always the zero reference here, not a reference to the Java class as in
        /// Java.Interop.
        /// </summary>
        public JniObjectReference PeerReference => default;
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods();
            StaticMethods = new JniStaticMethods();
            InstanceFields = new JniInstanceFields();
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; } = new JniType();
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        public sealed unsafe class JniInstanceMethods
        {
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => new JniObjectReference(JNIEnv.NewHandle());
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
            public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
            public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;
            public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
            public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;
        }

        public sealed unsafe class JniStaticMethods
        {
            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => default;
        }

        /// <summary>Keeps each peer's field values, so a written field reads back.</summary>
        public sealed class JniInstanceFields
        {
            /// <summary>
            /// Values live in a weak table keyed by the peer, so they last only while that managed
            /// peer is alive. A field that was never written reads as zero, false or a null handle.
            /// </summary>
            static readonly ConditionalWeakTable<IJavaPeerable, ConcurrentDictionary<string, object>> values = new ConditionalWeakTable<IJavaPeerable, ConcurrentDictionary<string, object>>();

            T Get<T>(string encodedMember, IJavaPeerable self) => values.GetOrCreateValue(self).TryGetValue(encodedMember, out var v) ? (T)v : default;
            void Set(string encodedMember, IJavaPeerable self, object value) => values.GetOrCreateValue(self)[encodedMember] = value;

            public bool GetBooleanValue(string encodedMember, IJavaPeerable self) => Get<bool>(encodedMember, self);
            public int GetInt32Value(string encodedMember, IJavaPeerable self) => Get<int>(encodedMember, self);
            public long GetInt64Value(string encodedMember, IJavaPeerable self) => Get<long>(encodedMember, self);
            public double GetDoubleValue(string encodedMember, IJavaPeerable self) => Get<double>(encodedMember, self);
            public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => new JniObjectReference(Get<IntPtr>(encodedMember, self));
            public void SetValue(string encodedMember, IJavaPeerable self, bool value) => Set(encodedMember, self, value);
            public void SetValue(string encodedMember, IJavaPeerable self, int value) => Set(encodedMember, self, value);
            public void SetValue(string encodedMember, IJavaPeerable self, long value) => Set(encodedMember, self, value);
            public void SetValue(string encodedMember, IJavaPeerable self, double value) => Set(encodedMember, self, value);
            public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) => Set(encodedMember, self, value.Handle);
        }

        /// <summary>Each static object field is one stable peer, created on first read.</summary>
        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;
            internal JniStaticFields(JniPeerMembers members) { this.members = members; }

            public JniObjectReference GetObjectValue(string encodedMember) => new JniObjectReference(JNIEnv.StaticFieldHandle(members.JniPeerTypeName, encodedMember));
        }
    }
}
