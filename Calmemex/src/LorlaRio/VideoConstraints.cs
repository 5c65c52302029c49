/*
 * Exposes the Java com.twilio.video VideoConstraints class and its nested Builder to C# through
 * JNI. A caller sets frame-rate limits, minimum and maximum video dimensions and an aspect ratio
 * on a Builder, then calls Build to get a VideoConstraints whose getters read those values back
 * from the Java object. Each managed member looks up its Java method in the static _members table
 * by a "name.signature" key and invokes it over JNI. Object results are wrapped as managed peers
 * that take over the returned local reference. Each virtual member also has a static connector (n_
 * method) and a lazily created delegate (cb_ field) so Java can call back into a managed subclass
 * override, and no argument is checked on the managed side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
    /// <summary>
    /// Binds this managed type to the Java class name so JNI lookups and GetObject wrapping resolve
    /// to it; DoNotGenerateAcw tells the build that the Java class already exists, so no Java
    /// callable wrapper is made for this type.
    /// </summary>
    [Android.Runtime.Register ("com/twilio/video/VideoConstraints", DoNotGenerateAcw=true)]
    public class VideoConstraints : Java.Lang.Object {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/field[@name='FPS_10']"
        [Android.Runtime.Register ("FPS_10")]
        public const int Fps10 = 10;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/field[@name='FPS_15']"
        [Android.Runtime.Register ("FPS_15")]
        public const int Fps15 = 15;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/field[@name='FPS_20']"
        [Android.Runtime.Register ("FPS_20")]
        public const int Fps20 = 20;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/field[@name='FPS_24']"
        [Android.Runtime.Register ("FPS_24")]
        public const int Fps24 = 24;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/field[@name='FPS_30']"
        [Android.Runtime.Register ("FPS_30")]
        public const int Fps30 = 30;

        /// <summary>
        /// Hides the base class_ref with `new` so code in this assembly gets the JNI class handle
        /// of VideoConstraints itself; the handle comes from the shared _members table.
        /// </summary>
        internal static new System.IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the base Java.Lang.Object this class's member table, so inherited operations
        /// resolve method and field IDs against VideoConstraints rather than java.lang.Object.
        /// </summary>
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// Together with ThresholdType, identifies this exact binding level, so the runtime can
        /// tell an instance of VideoConstraints from an instance of a managed subclass.
        /// </summary>
        protected override System.IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists, as GetObject does in the
        /// Build method below; transfer says whether this wrapper takes ownership of javaReference
        /// or leaves it with the caller.
        /// </summary>
        protected VideoConstraints (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Cache for the connector delegate; null until GetGetAspectRatioHandler is first called,
        /// then reused for every later registration.
        /// </summary>
        static System.Delegate cb_getAspectRatio;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on the AspectRatio getter, so the runtime calls it by
        /// name when it registers native methods for a subclass that overrides AspectRatio.
        /// </summary>
        static System.Delegate GetGetAspectRatioHandler ()
        {
            if (cb_getAspectRatio == null)
                cb_getAspectRatio = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAspectRatio);
            return cb_getAspectRatio;
        }

        static System.IntPtr n_GetAspectRatio (System.IntPtr jnienv, System.IntPtr native__this)
        {
            // Java passes a reference it still owns, so DoNotTransfer wraps it without taking
            // ownership; the existing managed peer for that Java object is returned when one is
            // registered.
            LorlaRio.VideoConstraints __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // Reads the virtual property, so a subclass override supplies the value, then
            // ToLocalJniHandle gives Java a new local reference to the result to own.
            return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.AspectRatio);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/method[@name='getAspectRatio' and count(parameter)=0]"
        public virtual unsafe global::LorlaRio.AspectRatio AspectRatio {
            // Ties this getter to the Java method getAspectRatio with its JNI signature and to the
            // handler method above, which is how a subclass override becomes visible to Java.
            [Android.Runtime.Register ("getAspectRatio", "()Lcom/twilio/video/AspectRatio;", "GetGetAspectRatioHandler")] get {
                const string __id = "getAspectRatio.()Lcom/twilio/video/AspectRatio;";
                // The method ID is looked up by __id in _members and cached there, so later calls
                // skip the lookup; the call dispatches virtually on the Java object behind this
                // wrapper.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                // TransferLocalRef makes the new wrapper take the returned local reference and
                // release it, so repeated reads don't fill the JNI local-reference table; a Java
                // null yields a null result.
                return global::Java.Lang.Object.GetObject<global::LorlaRio.AspectRatio> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        static System.Delegate cb_getMaxFps;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy pattern as the aspect-ratio handler, but with the marshal type for a connector
        /// that returns a primitive int.
        /// </summary>
        static System.Delegate GetGetMaxFpsHandler ()
        {
            if (cb_getMaxFps == null)
                cb_getMaxFps = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMaxFps);
            return cb_getMaxFps;
        }

        static int n_GetMaxFps (System.IntPtr jnienv, System.IntPtr native__this)
        {
            LorlaRio.VideoConstraints __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // An int crosses JNI by value, so, unlike the object getters, no handle conversion is
            // needed before returning.
            return __this.MaxFps;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/method[@name='getMaxFps' and count(parameter)=0]"
        public virtual unsafe int MaxFps {
            [Android.Runtime.Register ("getMaxFps", "()I", "GetGetMaxFpsHandler")] get {
                const string __id = "getMaxFps.()I";
                try {
                    // Returns Java's int unchanged as a C# int; there is no reference to release,
                    // so the surrounding finally has nothing to clean up.
                    var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }

        static System.Delegate cb_getMaxVideoDimensions;
#pragma warning disable 0169
        static System.Delegate GetGetMaxVideoDimensionsHandler ()
        {
            if (cb_getMaxVideoDimensions == null)
                cb_getMaxVideoDimensions = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMaxVideoDimensions);
            return cb_getMaxVideoDimensions;
        }

        static System.IntPtr n_GetMaxVideoDimensions (System.IntPtr jnienv, System.IntPtr native__this)
        {
            // As in n_GetAspectRatio, the Java-owned reference is wrapped with DoNotTransfer and
            // only borrowed for the duration of the callback.
            LorlaRio.VideoConstraints __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // Returns a fresh local reference to the VideoDimensions supplied by the virtual
            // property, so an override of MaxVideoDimensions answers Java's call.
            return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MaxVideoDimensions);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/method[@name='getMaxVideoDimensions' and count(parameter)=0]"
        public virtual unsafe LorlaRio.VideoDimensions MaxVideoDimensions {
            [Android.Runtime.Register ("getMaxVideoDimensions", "()Lcom/twilio/video/VideoDimensions;", "GetGetMaxVideoDimensionsHandler")] get {
                const string __id = "getMaxVideoDimensions.()Lcom/twilio/video/VideoDimensions;";
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                // The caller gets a VideoDimensions wrapper that owns the returned local
                // reference; its Width and Height then read the Java object's fields directly.
                return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoDimensions> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        static System.Delegate cb_getMinFps;
#pragma warning disable 0169
        static System.Delegate GetGetMinFpsHandler ()
        {
            if (cb_getMinFps == null)
                cb_getMinFps = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMinFps);
            return cb_getMinFps;
        }

        static int n_GetMinFps (System.IntPtr jnienv, System.IntPtr native__this)
        {
            LorlaRio.VideoConstraints __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // Delegates to the virtual MinFps, so an override's value is what Java receives as its
            // int.
            return __this.MinFps;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/method[@name='getMinFps' and count(parameter)=0]"
        public virtual unsafe int MinFps {
            [Android.Runtime.Register ("getMinFps", "()I", "GetGetMinFpsHandler")] get {
                const string __id = "getMinFps.()I";
                try {
                    // Same virtual int call as MaxFps, keyed by "getMinFps.()I".
                    var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }

        static System.Delegate cb_getMinVideoDimensions;
#pragma warning disable 0169
        static System.Delegate GetGetMinVideoDimensionsHandler ()
        {
            if (cb_getMinVideoDimensions == null)
                cb_getMinVideoDimensions = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMinVideoDimensions);
            return cb_getMinVideoDimensions;
        }

        static System.IntPtr n_GetMinVideoDimensions (System.IntPtr jnienv, System.IntPtr native__this)
        {
            LorlaRio.VideoConstraints __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // Mirrors the maximum-dimensions connector for the minimum-dimensions getter.
            return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MinVideoDimensions);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints']/method[@name='getMinVideoDimensions' and count(parameter)=0]"
        public virtual unsafe LorlaRio.VideoDimensions MinVideoDimensions {
            [Android.Runtime.Register ("getMinVideoDimensions", "()Lcom/twilio/video/VideoDimensions;", "GetGetMinVideoDimensionsHandler")] get {
                const string __id = "getMinVideoDimensions.()Lcom/twilio/video/VideoDimensions;";
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                // Wraps the minimum dimensions the Java object holds, taking over the returned
                // local reference.
                return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoDimensions> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Per-class JNI member table keyed by the Java class name and the managed type; every
        /// member above goes through it, and because it is a static field the language initializes
        /// it before its first use, even though it is declared after the members that read it.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/twilio/video/VideoConstraints", typeof (VideoConstraints));

        // Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']"
        [global::Android.Runtime.Register ("com/twilio/video/VideoConstraints$Builder", DoNotGenerateAcw=true)]
        public class Builder : Java.Lang.Object {
            /// <summary>
            /// Builder repeats the peer plumbing of the outer class against its own _members, so
            /// its handles and method IDs belong to the nested Java class, not VideoConstraints.
            /// </summary>
            internal static new System.IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            public override Java.Interop.JniPeerMembers JniPeerMembers {
                get {
                    return _members;
                }
            }

            protected override System.IntPtr ThresholdClass {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            protected override System.Type ThresholdType {
                get {
                    return _members.ManagedPeerType;
                }
            }

            /// <summary>
            /// Wrapping constructor used by GetObject when a setter or the runtime hands back an
            /// existing Java Builder.
            /// </summary>
            protected Builder (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

            // Metadata.xml XPath constructor reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/constructor[@name='VideoConstraints.Builder' and count(parameter)=0]"
            [global::Android.Runtime.Register (".ctor", "()V", "")]
            public unsafe Builder () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
            {
                // "()V" selects the Java no-argument constructor.
                const string __id = "()V";

                // A non-zero handle means the runtime has already attached a Java object, as when
                // Java created the instance and is activating its managed peer; returning here
                // avoids creating a second Java Builder.
                if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
                    return;

                // Passes the runtime type, so a managed subclass of Builder gets an instance of
                // its own Java class instead of plain VideoConstraints$Builder.
                var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
                // The handle must be attached before FinishCreateInstance, because that step runs
                // the Java constructor on this object; TransferLocalRef turns the local reference
                // into one the wrapper owns.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (__id, this, null);
            }

            static System.Delegate cb_aspectRatio_Lcom_twilio_video_AspectRatio_;
#pragma warning disable 0169
            /// <summary>
            /// Lazily builds and caches the connector delegate for the aspectRatio setter, the same
            /// way the getters' handlers do.
            /// </summary>
            static System.Delegate GetAspectRatio_Lcom_twilio_video_AspectRatio_Handler ()
            {
                if (cb_aspectRatio_Lcom_twilio_video_AspectRatio_ == null)
                    cb_aspectRatio_Lcom_twilio_video_AspectRatio_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_AspectRatio_Lcom_twilio_video_AspectRatio_);
                return cb_aspectRatio_Lcom_twilio_video_AspectRatio_;
            }

            static System.IntPtr n_AspectRatio_Lcom_twilio_video_AspectRatio_ (System.IntPtr jnienv, System.IntPtr native__this, System.IntPtr native_aspectRatio)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // The argument reference belongs to Java, so it is wrapped with DoNotTransfer; a
                // Java null becomes a null p0, which is forwarded unchanged.
                global::LorlaRio.AspectRatio p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.AspectRatio> (native_aspectRatio, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // Calls the virtual setter so a subclass override runs, then returns a new local
                // reference to the Builder it gives back.
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.AspectRatio (p0));
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='aspectRatio' and count(parameter)=1 and parameter[1][@type='AspectRatio']]"
            [global::Android.Runtime.Register ("aspectRatio", "(Lcom/twilio/video/AspectRatio;)Lcom/twilio/video/VideoConstraints$Builder;", "GetAspectRatio_Lcom_twilio_video_AspectRatio_Handler")]
            public virtual unsafe LorlaRio.VideoConstraints.Builder AspectRatio (global::LorlaRio.AspectRatio aspectRatio)
            {
                const string __id = "aspectRatio.(Lcom/twilio/video/AspectRatio;)Lcom/twilio/video/VideoConstraints$Builder;";
                try {
                    // One argument slot on the stack is enough because Java reads it only during
                    // the call that follows.
                    var __args = stackalloc JniArgumentValue [1];
                    // A null aspectRatio is sent as IntPtr.Zero, which Java sees as null; what
                    // that means is left to the Java method.
                    __args [0] = new JniArgumentValue ((aspectRatio == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) aspectRatio).Handle);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                    // Returns the Builder the Java method gives back, which lets calls be chained,
                    // for example new
                    // Builder().MinFps(VideoConstraints.Fps10).MaxFps(VideoConstraints.Fps30).Build().
                    return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // Keeps the argument's wrapper reachable until the Java call has returned, so
                    // a collection or finalizer cannot release its handle while Java is still
                    // reading it.
                    GC.KeepAlive (aspectRatio);
                }
            }

            static System.Delegate cb_build;
#pragma warning disable 0169
            /// <summary>
            /// Caches the connector for build so it is created once and reused.
            /// </summary>
            static System.Delegate GetBuildHandler ()
            {
                if (cb_build == null)
                    cb_build = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Build);
                return cb_build;
            }

            static System.IntPtr n_Build (System.IntPtr jnienv, System.IntPtr native__this)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // Returns a local reference to whatever VideoConstraints the virtual Build
                // produces, including one from an override.
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Build ());
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='build' and count(parameter)=0]"
            [global::Android.Runtime.Register ("build", "()Lcom/twilio/video/VideoConstraints;", "GetBuildHandler")]
            public virtual unsafe LorlaRio.VideoConstraints Build ()
            {
                const string __id = "build.()Lcom/twilio/video/VideoConstraints;";
                // Invokes Java build on this builder's state; which values an unset limit takes is
                // decided by the Java class, not by this wrapper.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                // The new VideoConstraints wrapper owns the returned reference; its getters then
                // read back the values set on this builder.
                return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }

            static System.Delegate cb_maxFps_I;
#pragma warning disable 0169
            static System.Delegate GetMaxFps_IHandler ()
            {
                if (cb_maxFps_I == null)
                    cb_maxFps_I = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_MaxFps_I);
                return cb_maxFps_I;
            }

            static System.IntPtr n_MaxFps_I (System.IntPtr jnienv, System.IntPtr native__this, int maxFps)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // The int argument arrives by value, so only the Builder reference needs wrapping
                // before the virtual MaxFps is called.
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MaxFps (maxFps));
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='maxFps' and count(parameter)=1 and parameter[1][@type='int']]"
            [global::Android.Runtime.Register ("maxFps", "(I)Lcom/twilio/video/VideoConstraints$Builder;", "GetMaxFps_IHandler")]
            public virtual unsafe LorlaRio.VideoConstraints.Builder MaxFps (int maxFps)
            {
                const string __id = "maxFps.(I)Lcom/twilio/video/VideoConstraints$Builder;";
                // No try/finally is needed here because an int argument has no wrapper that must
                // be kept alive.
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (maxFps);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }

            static System.Delegate cb_maxVideoDimensions_Lcom_twilio_video_VideoDimensions_;
#pragma warning disable 0169
            static System.Delegate GetMaxVideoDimensions_Lcom_twilio_video_VideoDimensions_Handler ()
            {
                if (cb_maxVideoDimensions_Lcom_twilio_video_VideoDimensions_ == null)
                    cb_maxVideoDimensions_Lcom_twilio_video_VideoDimensions_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_MaxVideoDimensions_Lcom_twilio_video_VideoDimensions_);
                return cb_maxVideoDimensions_Lcom_twilio_video_VideoDimensions_;
            }

            static System.IntPtr n_MaxVideoDimensions_Lcom_twilio_video_VideoDimensions_ (System.IntPtr jnienv, System.IntPtr native__this, System.IntPtr native_maxVideoDimensions)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // Wraps the Java-owned dimensions argument without taking ownership; a null
                // reference gives a null p0.
                global::LorlaRio.VideoDimensions p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.VideoDimensions> (native_maxVideoDimensions, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MaxVideoDimensions (p0));
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='maxVideoDimensions' and count(parameter)=1 and parameter[1][@type='VideoDimensions']]"
            [global::Android.Runtime.Register ("maxVideoDimensions", "(Lcom/twilio/video/VideoDimensions;)Lcom/twilio/video/VideoConstraints$Builder;", "GetMaxVideoDimensions_Lcom_twilio_video_VideoDimensions_Handler")]
            public virtual unsafe LorlaRio.VideoConstraints.Builder MaxVideoDimensions (LorlaRio.VideoDimensions maxVideoDimensions)
            {
                const string __id = "maxVideoDimensions.(Lcom/twilio/video/VideoDimensions;)Lcom/twilio/video/VideoConstraints$Builder;";
                try {
                    var __args = stackalloc JniArgumentValue [1];
                    // Passes the Java object's handle, for example the one from
                    // VideoDimensions.Hd720pVideoDimensions, or IntPtr.Zero for null.
                    __args [0] = new JniArgumentValue ((maxVideoDimensions == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) maxVideoDimensions).Handle);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                    return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // Keeps maxVideoDimensions alive until Java has finished with its handle.
                    GC.KeepAlive (maxVideoDimensions);
                }
            }

            static System.Delegate cb_minFps_I;
#pragma warning disable 0169
            static System.Delegate GetMinFps_IHandler ()
            {
                if (cb_minFps_I == null)
                    cb_minFps_I = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_MinFps_I);
                return cb_minFps_I;
            }

            static System.IntPtr n_MinFps_I (System.IntPtr jnienv, System.IntPtr native__this, int minFps)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // Same forwarding as n_MaxFps_I, but it calls the virtual MinFps setter.
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MinFps (minFps));
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='minFps' and count(parameter)=1 and parameter[1][@type='int']]"
            [global::Android.Runtime.Register ("minFps", "(I)Lcom/twilio/video/VideoConstraints$Builder;", "GetMinFps_IHandler")]
            public virtual unsafe LorlaRio.VideoConstraints.Builder MinFps (int minFps)
            {
                const string __id = "minFps.(I)Lcom/twilio/video/VideoConstraints$Builder;";
                var __args = stackalloc JniArgumentValue [1];
                // The int is copied into the argument slot; for example,
                // MinFps(VideoConstraints.Fps10) sends 10.
                __args [0] = new JniArgumentValue (minFps);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }

            static System.Delegate cb_minVideoDimensions_Lcom_twilio_video_VideoDimensions_;
#pragma warning disable 0169
            static System.Delegate GetMinVideoDimensions_Lcom_twilio_video_VideoDimensions_Handler ()
            {
                if (cb_minVideoDimensions_Lcom_twilio_video_VideoDimensions_ == null)
                    cb_minVideoDimensions_Lcom_twilio_video_VideoDimensions_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_MinVideoDimensions_Lcom_twilio_video_VideoDimensions_);
                return cb_minVideoDimensions_Lcom_twilio_video_VideoDimensions_;
            }

            static System.IntPtr n_MinVideoDimensions_Lcom_twilio_video_VideoDimensions_ (System.IntPtr jnienv, System.IntPtr native__this, System.IntPtr native_minVideoDimensions)
            {
                LorlaRio.VideoConstraints.Builder __this = Java.Lang.Object.GetObject<LorlaRio.VideoConstraints.Builder> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                // Wraps the borrowed Java argument before the virtual MinVideoDimensions is
                // called.
                global::LorlaRio.VideoDimensions p0 = global::Java.Lang.Object.GetObject<global::LorlaRio.VideoDimensions> (native_minVideoDimensions, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.MinVideoDimensions (p0));
            }
#pragma warning restore 0169

            // Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoConstraints.Builder']/method[@name='minVideoDimensions' and count(parameter)=1 and parameter[1][@type='VideoDimensions']]"
            [global::Android.Runtime.Register ("minVideoDimensions", "(Lcom/twilio/video/VideoDimensions;)Lcom/twilio/video/VideoConstraints$Builder;", "GetMinVideoDimensions_Lcom_twilio_video_VideoDimensions_Handler")]
            public virtual unsafe LorlaRio.VideoConstraints.Builder MinVideoDimensions (LorlaRio.VideoDimensions minVideoDimensions)
            {
                const string __id = "minVideoDimensions.(Lcom/twilio/video/VideoDimensions;)Lcom/twilio/video/VideoConstraints$Builder;";
                try {
                    var __args = stackalloc JniArgumentValue [1];
                    // A null minVideoDimensions is sent to Java as a null reference.
                    __args [0] = new JniArgumentValue ((minVideoDimensions == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) minVideoDimensions).Handle);
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                    return global::Java.Lang.Object.GetObject<global::LorlaRio.VideoConstraints.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // Holds minVideoDimensions reachable through the Java call, as the other
                    // object-taking setters do.
                    GC.KeepAlive (minVideoDimensions);
                }
            }

            /// <summary>
            /// Keyed by the JNI form of the nested class name, in which $ separates outer and inner
            /// class, so Builder methods resolve on the Builder class.
            /// </summary>
            static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/twilio/video/VideoConstraints$Builder", typeof (LorlaRio.VideoConstraints.Builder));
        }

    }
}
