/*
 * Treats a Java wrapper as null when the reference is null or its JNI handle is zero.
 */
using Java.Lang;
using System;

namespace TORRINOR.Mobile.Android.Helpers
{
    public static class JavaLangObjectExtensions
    {
        public static bool IsNull(this Java.Lang.Object javaObject)
        {
            return javaObject == null || javaObject.Handle == IntPtr.Zero;
        }
    }
}
