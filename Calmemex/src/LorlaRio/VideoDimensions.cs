/*
 * Wraps the Java VideoDimensions class, so C# code can create a width-and-height pair, read or
 * change those two Java fields in place over JNI, and fetch preset size objects. The preset widths
 * and heights are C# constants compiled into callers, while each preset *Dimensions property reads
 * the matching Java static field again on every access. Every field read, field write and
 * constructor call goes through the static _members table keyed by the Java class name.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace LorlaRio
{
    /// <summary>
    /// Binds this type to the Java class, so GetObject can wrap references returned by
    /// VideoConstraints and its Builder as this type.
    /// </summary>
    [Android.Runtime.Register ("com/twilio/video/VideoDimensions", DoNotGenerateAcw=true)]
    public class VideoDimensions : Java.Lang.Object {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='CIF_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("CIF_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions CifVideoDimensions {
            // Each read performs a JNI static-field fetch and wraps the result, with no caching on
            // the managed side; the CIF constants that follow are 352 by 288, an 11:9 ratio.
            get {
                // The key joins the Java field name and its JNI type signature with a dot, the
                // same format _members uses for methods.
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("CIF_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='CIF_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("CIF_VIDEO_HEIGHT")]
        public const int CifVideoHeight = 288;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='CIF_VIDEO_WIDTH']"
        [Android.Runtime.Register ("CIF_VIDEO_WIDTH")]
        public const int CifVideoWidth = 352;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_1080P_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("HD_1080P_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions Hd1080pVideoDimensions {
            // Reads the 1080p preset from Java on every access; the constant pair that follows is
            // 1920 by 1080, a 16:9 ratio.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("HD_1080P_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_1080P_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("HD_1080P_VIDEO_HEIGHT")]
        public const int Hd1080pVideoHeight = 1080;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_1080P_VIDEO_WIDTH']"
        [Android.Runtime.Register ("HD_1080P_VIDEO_WIDTH")]
        public const int Hd1080pVideoWidth = 1920;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_540P_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("HD_540P_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions Hd540pVideoDimensions {
            // Reads the 540p preset; its constants are 960 by 540, which is also 16:9.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("HD_540P_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_540P_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("HD_540P_VIDEO_HEIGHT")]
        public const int Hd540pVideoHeight = 540;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_540P_VIDEO_WIDTH']"
        [Android.Runtime.Register ("HD_540P_VIDEO_WIDTH")]
        public const int Hd540pVideoWidth = 960;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_720P_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("HD_720P_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions Hd720pVideoDimensions {
            // Reads the 720p preset; its constants are 1280 by 720, 16:9.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("HD_720P_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_720P_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("HD_720P_VIDEO_HEIGHT")]
        public const int Hd720pVideoHeight = 720;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_720P_VIDEO_WIDTH']"
        [Android.Runtime.Register ("HD_720P_VIDEO_WIDTH")]
        public const int Hd720pVideoWidth = 1280;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_960P_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("HD_960P_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions Hd960pVideoDimensions {
            // Reads the 960p preset; its constants are 1280 by 960, a 4:3 ratio, with the same
            // width as 720p.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("HD_960P_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_960P_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("HD_960P_VIDEO_HEIGHT")]
        public const int Hd960pVideoHeight = 960;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_960P_VIDEO_WIDTH']"
        [Android.Runtime.Register ("HD_960P_VIDEO_WIDTH")]
        public const int Hd960pVideoWidth = 1280;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_S1080P_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("HD_S1080P_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions HdS1080pVideoDimensions {
            // Reads the S1080p preset; its constants are 1440 by 1080, 4:3, with the same height
            // as 1080p.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("HD_S1080P_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_S1080P_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("HD_S1080P_VIDEO_HEIGHT")]
        public const int HdS1080pVideoHeight = 1080;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='HD_S1080P_VIDEO_WIDTH']"
        [Android.Runtime.Register ("HD_S1080P_VIDEO_WIDTH")]
        public const int HdS1080pVideoWidth = 1440;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='VGA_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("VGA_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions VgaVideoDimensions {
            // Reads the VGA preset; its constants are 640 by 480, 4:3.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("VGA_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='VGA_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("VGA_VIDEO_HEIGHT")]
        public const int VgaVideoHeight = 480;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='VGA_VIDEO_WIDTH']"
        [Android.Runtime.Register ("VGA_VIDEO_WIDTH")]
        public const int VgaVideoWidth = 640;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='WVGA_VIDEO_DIMENSIONS']"
        [Android.Runtime.Register ("WVGA_VIDEO_DIMENSIONS")]
        public static LorlaRio.VideoDimensions WvgaVideoDimensions {
            // Reads the WVGA preset; its constants are 800 by 480, a 5:3 ratio, with the same
            // height as VGA.
            get {
                return Java.Lang.Object.GetObject<LorlaRio.VideoDimensions>(_members.StaticFields.GetObjectValue("WVGA_VIDEO_DIMENSIONS.Lcom/twilio/video/VideoDimensions;").Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='WVGA_VIDEO_HEIGHT']"
        [Android.Runtime.Register ("WVGA_VIDEO_HEIGHT")]
        public const int WvgaVideoHeight = 480;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='WVGA_VIDEO_WIDTH']"
        [Android.Runtime.Register ("WVGA_VIDEO_WIDTH")]
        public const int WvgaVideoWidth = 800;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='height']"
        [Android.Runtime.Register ("height")]
        public int Height {
            get {
                // Reads the Java instance field height directly through its field ID ("height.I"),
                // not through a Java getter method.
                return _members.InstanceFields.GetInt32Value ("height.I", this);
            }
            set {
                // Writes the Java field in place, with no range check here; because the preset
                // properties return the object stored in a Java static field, setting Height on
                // one of them changes that shared object for every later read of the preset.
                _members.InstanceFields.SetValue ("height.I", this, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/field[@name='width']"
        [Android.Runtime.Register ("width")]
        public int Width {
            get {
                // Reads the Java int field width directly, as Height does.
                return _members.InstanceFields.GetInt32Value ("width.I", this);
            }
            set {
                // Assigns straight into the Java object's width field, so any other wrapper of the
                // same Java object sees the new value.
                _members.InstanceFields.SetValue ("width.I", this, value);
            }
        }

        /// <summary>
        /// Hides the base class_ref, so this type's JNI class handle comes from its own _members.
        /// </summary>
        internal static new System.IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Makes inherited Java.Lang.Object operations resolve members on VideoDimensions.
        /// </summary>
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// With ThresholdType, identifies this exact binding level, so the runtime can tell it
        /// apart from a managed subclass.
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
        /// Used by GetObject to wrap an existing Java VideoDimensions, such as one returned from a
        /// preset property or a VideoConstraints getter.
        /// </summary>
        protected VideoDimensions (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.twilio.video']/class[@name='VideoDimensions']/constructor[@name='VideoDimensions' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
        [global::Android.Runtime.Register (".ctor", "(II)V", "")]
        public unsafe VideoDimensions (int width, int height)
            : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
        {
            // "(II)V" selects the Java constructor taking two ints, width first and then height.
            const string __id = "(II)V";

            // Skips creation when the runtime has already attached a Java object during
            // activation, so no second Java instance is made.
            if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
                return;

            var __args = stackalloc JniArgumentValue [2];
            // Argument order must match the signature; for example, new VideoDimensions(1280, 720)
            // puts 1280 in slot 0 and 720 in slot 1, while swapping them would describe 720 wide
            // by 1280 high.
            __args [0] = new JniArgumentValue (width);
            __args [1] = new JniArgumentValue (height);
            // The runtime type is passed so a managed subclass gets its own Java class
            // instantiated.
            var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
            // The handle is attached before FinishCreateInstance runs the Java constructor on this
            // object, and the wrapper takes ownership of the reference.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
        }

        /// <summary>
        /// Static JNI member table for com/twilio/video/VideoDimensions; the field IDs and the
        /// constructor ID used above are looked up once and cached here.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/twilio/video/VideoDimensions", typeof (VideoDimensions));
    }
}
