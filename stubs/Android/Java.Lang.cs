// Stand-in for Java.Lang (java.lang as bound by Mono.Android): Object is a managed peer with a
// handle from the peer table (zero once disposed); Throwable is a .NET exception; an Enum constant
// read from a static field is one shared peer whose ToString is its Java name.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// Handle ownership is ignored, and disposing only drops the JNIEnv table entry. ToString of a
    /// peer that is not an enum constant gives the .NET type name, not Java's toString text.
    /// </summary>
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        public Object()
        {
            SetHandle(JNIEnv.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle => handle;
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            if (value != IntPtr.Zero)
                JNIEnv.AddPeer(value, this);
        }
        public static explicit operator string(Object value) => value?.ToString();

        /// <summary>
        /// Mono.Android wraps an unknown handle in a new peer, but this returns null when no peer
        /// of type T is registered.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => JNIEnv.GetPeer(handle, typeof(T)) as T;
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => GetObject<T>(handle, transfer);

        public override string ToString() => JNIEnv.StaticFieldName(handle) ?? base.ToString();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            JNIEnv.RemovePeer(handle);
            handle = IntPtr.Zero;
        }
    }

    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));

        IntPtr handle;

        public Throwable() : this(null) { }

        public Throwable(string message) : base(message)
        {
            handle = JNIEnv.NewHandle();
            JNIEnv.AddPeer(handle, this);
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle;
            if (handle != IntPtr.Zero)
                JNIEnv.AddPeer(handle, this);
        }

        public IntPtr Handle => handle;
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            JNIEnv.RemovePeer(handle);
            handle = IntPtr.Zero;
        }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        protected Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public interface ICharSequence : IJavaObject
    {
    }

    /// <summary>A Java string: the .NET string it holds.</summary>
    public class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value) { this.value = value ?? ""; }

        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String other && other.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public sealed class Class : Object
    {
        /// <summary>
        /// CanonicalName is the .NET full name, not the dotted Java class name that the real Class
        /// gives.
        /// </summary>
        Class(Type type) { CanonicalName = type.FullName; }

        public string CanonicalName { get; }

        public static Class FromType(Type type) => new Class(type);
    }

    public sealed class Integer : Object
    {
        public int Value { get; }
        /// <summary>
        /// Value is never set, so every Integer here holds 0.
        /// </summary>
        public override string ToString() => Value.ToString();
    }
}

namespace Java.Lang.Annotation
{
    public interface IAnnotation : IJavaObject, IJavaPeerable
    {
    }
}
