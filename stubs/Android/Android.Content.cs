// Stand-in for Android.Content: Context and ContextWrapper hand StartActivity, services and
// system services to the host (AndroidHost); Intent and its extras carry values;
// SharedPreferences keep values in memory and in a file under the app data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Xamarin.Essentials;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AudioService = "audio";
        public const string ClipboardService = "clipboard";
        public const string DownloadService = "download";
        public const string KeyguardService = "keyguard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => (Context)AndroidHost.Application ?? this;
        public virtual Resources Resources => Resources.System;
        public virtual Resources.Theme Theme => Resources.NewTheme();
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual PackageManager PackageManager => new PackageManager();
        public virtual AssetManager Assets => new AssetManager();
        public virtual Java.IO.File FilesDir => new Java.IO.File(FileSystem.AppDataDirectory);
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName, DataDir = FileSystem.AppDataDirectory };
        /// <summary>
        /// SetTheme ignores the resource id in this stub, whereas Android applies that theme to the
        /// context.
        /// </summary>
        public virtual void SetTheme(int resid) { }

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(this, name);
        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);
        public virtual ComponentName StartService(Intent service) => AndroidHost.StartService(this, service);
        /// <summary>
        /// Foreground services start like plain ones here; on Android a service started this way
        /// must call StartForeground soon after, or the system stops it.
        /// </summary>
        public virtual ComponentName StartForegroundService(Intent service) => AndroidHost.StartService(this, service);
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => AndroidHost.BindService(this, service, conn, flags);
        public virtual void UnbindService(IServiceConnection conn) => AndroidHost.UnbindService(conn);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected ContextWrapper() { }

        /// <summary>
        /// BaseContext is the wrapper itself in this stub, unlike Android, where it is the context
        /// that was wrapped.
        /// </summary>
        public Context BaseContext => this;
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000,
        NoHistory = 0x40000000,
        ReorderToFront = 0x00020000,
        ResetTaskIfNeeded = 0x00200000,
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName) { ManagedType = cls; }

        public string PackageName { get; }
        public string ClassName { get; }
        internal Type ManagedType { get; }
    }

    /// <summary>Names the screen or service to open (a managed type) or an action, and carries extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        Bundle extras;

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Flags = other.Flags;
            Component = other.Component;
            if (other.extras != null)
                extras = new Bundle(other.extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public string Type { get; set; }

        Bundle Values => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        /// <summary>
        /// The category is dropped in this stub; Android adds it to the intent's categories, and
        /// those categories limit which activities match.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        /// <summary>
        /// The package is ignored in this stub, whereas Android limits resolution to components of
        /// that package.
        /// </summary>
        public Intent SetPackage(string packageName) => this;

        /// <summary>What handles the intent: the app's own screen, else the system (the host lists what it opens).</summary>
        public ComponentName ResolveActivity(PackageManager pm) => Component ?? new ComponentName("android", Action ?? "");

        public Intent PutExtra(string name, string value) { Values.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { Values.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Values.Put(name, value); return this; }
        public Intent PutExtra(string name, double value) { Values.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Values.Put(name, value); return this; }

        public bool HasExtra(string name) => extras?.ContainsKey(name) ?? false;
        public string GetStringExtra(string name) => extras?.Value<string>(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.Value(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.Value(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.Value(name, defaultValue);
        public Bundle GetBundleExtra(string name) => extras?.Value<Bundle>(name);

        /// <summary>
        /// The target comes back unchanged here; Android wraps it in a new chooser intent that
        /// carries the target and the title.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public interface IDialogInterface : IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnMultiChoiceClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which, bool isChecked);
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    /// <summary>The phone's clipboard, shared by every ClipboardManager handle.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        static string text;

        public string Text { get => text; set => text = value; }
    }

    public interface ISharedPreferences : IJavaObject
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
        void Apply();
    }

    /// <summary>One preferences file: values in memory, saved as JSON in shared_prefs under the app data folder.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();

        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string name)
        {
            path = Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "shared_prefs")).FullName, name + ".json");
            if (!File.Exists(path))
                return;
            foreach (var item in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
            {
                values[item.Key] = item.Value.ValueKind switch
                {
                    JsonValueKind.String => item.Value.GetString(),
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => item.Value.GetInt32(),
                    _ => null,
                };
            }
        }

        internal static SharedPreferences Open(string name)
        {
            lock (open)
            {
                if (!open.TryGetValue(name, out var preferences))
                    open[name] = preferences = new SharedPreferences(name);
                return preferences;
            }
        }

        T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var value) || value == null)
                    return defValue;
                return value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
            }
        }

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferences owner) { this.owner = owner; }

            ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                changes.Add(change);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Change(v => v[key] = value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Change(v => v[key] = value);

            public bool Commit()
            {
                lock (owner.values)
                {
                    foreach (var change in changes)
                        change(owner.values);
                    changes.Clear();
                    File.WriteAllText(owner.path, JsonSerializer.Serialize(owner.values));
                }
                // Commit returns true here because a failed file write throws instead of being
                // reported, while Android returns false when the write fails.
                return true;
            }

            /// <summary>
            /// Apply writes to disk at once on the calling thread in this stub; Android updates
            /// memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}
