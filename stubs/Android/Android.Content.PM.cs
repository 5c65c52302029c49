// Stand-in for Android.Content.PM: the manifest enums and a package manager that knows only the
// running app (permissions are granted).
using System;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        KeyboardHidden = 32,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
        FullUser = 13,
        Locked = 14,
    }

    /// <summary>Knows only the running app: other packages are not installed.</summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The running app's launcher activity (MAIN), as its icon opens it; null for other packages.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) => packageName == Android.App.AndroidHost.PackageName ? Android.App.AndroidHost.LaunchIntent() : null;
        /// <summary>
        /// This always returns an empty list, even for the app's own activities. Android lists
        /// every installed activity that matches the intent.
        /// </summary>
        public System.Collections.Generic.IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new System.Collections.Generic.List<ResolveInfo>();

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) =>
            packageName == Android.App.AndroidHost.PackageName ? Android.App.Application.Context.ApplicationInfo : throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string DataDir { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }
}

namespace Android
{
    /// <summary>The framework's permission names (android.Manifest.permission).</summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
