// Stand-in for Android.OS: Bundle carries values by key; Build reports a recent Android; Binder is
// a plain object; Environment's folders lie under the app data folder.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Xamarin.Essentials;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) PutAll(other); }

        public bool ContainsKey(string key) => key != null && values.ContainsKey(key);
        public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }

        internal T Value<T>(string key, T defaultValue = default) => key != null && values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        internal void Put(string key, object value) => values[key] = value;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutSparseParcelableArray(string key, Android.Util.SparseArray value) => Put(key, value);

        public string GetString(string key) => Value<string>(key);
        public string GetString(string key, string defaultValue) => Value(key, defaultValue);
        public int GetInt(string key, int defaultValue = 0) => Value(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => Value(key, defaultValue);
        public double GetDouble(string key, double defaultValue = 0) => Value(key, defaultValue);
        public Bundle GetBundle(string key) => Value<Bundle>(key);
        public Android.Util.SparseArray GetSparseParcelableArray(string key) => Value<Android.Util.SparseArray>(key);
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        Lollipop = 21,
        N = 24,
        O = 26,
        OMr1 = 27,
        P = 28,
        R = 30,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This always reports Android 11 (R), while Android reports the API level of the
            /// device the app runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        /// <summary>The shared folder of this type, which is always there on a device.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FileSystem.AppDataDirectory, type)).FullName);
    }
}
