// Stand-in for Android.App: Application, Activity and Service as the host (AndroidHost) drives
// them through their lifecycles; the manifest attributes the host reads; Dialog and AlertDialog,
// which keep their title, message and buttons so the host can show and press them;
// notifications, which the host lists.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool LargeHeap { get; set; }
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public Type ParentActivity { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public int Priority { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataPath { get; set; }
        public bool AutoVerify { get; set; }
    }

    public class Application : ContextWrapper
    {
        internal readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The running application, as Android's Application.Context.</summary>
        public static Context Context => AndroidHost.Application;

        public virtual void OnCreate() { }
        public virtual void OnLowMemory() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>Stand-in for Android.Support.Multidex.MultiDexApplication: a plain Application.</summary>
    public class MultiDexApplication : Application
    {
        protected MultiDexApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// A screen. The host calls its lifecycle; its content view hangs under Window.DecorView, where
    /// FindViewById looks.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        internal readonly Window window;
        Intent intent;

        public Activity()
        {
            window = new Window(this);
        }

        public virtual Intent Intent { get => intent; set => intent = value; }
        public Window Window => window;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public virtual ScreenOrientation RequestedOrientation { get; set; }
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public View CurrentFocus => window.DecorView.FindViewTraversal(v => v.IsFocused);
        public bool IsTaskRoot => AndroidHost.Activities.FirstOrDefault() == this;
        public Android.Media.Stream VolumeControlStream { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnLowMemory() { }
        public virtual void OnAttachedToWindow() { }

        internal void PerformCreate(Bundle state) => OnCreate(state);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); PostResume(); }
        internal virtual void PostResume() { }
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent newIntent) => OnNewIntent(newIntent);

        public virtual void SetContentView(int layoutResID)
        {
            window.Content.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, window.Content, true);
        }

        public View FindViewById(int id) => window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => window.DecorView.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(action);

        public virtual void Finish() => AndroidHost.Finish(this);

        /// <summary>
        /// These three do nothing in this stub. Android would play the transition animations, show
        /// the activity over the lock screen and turn the screen on.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void SetShowWhenLocked(bool showWhenLocked) { }
        public void SetTurnScreenOn(bool turnScreenOn) { }
        public void InvalidateOptionsMenu() => AndroidHost.InvalidateMenu(this);
        /// <summary>
        /// This always returns true and ignores nonRoot. In Android, when nonRoot is false, an
        /// activity that is not the root of its task is not moved and the call returns false.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { AndroidHost.MoveTaskToBack(); return true; }
        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(this, permissions, requestCode);
    }

    public class Service : ContextWrapper
    {
        public Service() { }

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual IBinder OnBind(Intent intent) => null;
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }

        int foregroundId;

        public void StartForeground(int id, Notification notification) => AndroidHost.Notify(foregroundId = id, notification);
        public void StopForeground(bool removeNotification) { if (removeNotification) AndroidHost.CancelNotification(foregroundId); }
        public void StopSelf() => AndroidHost.StopService(this);
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Retry = 2,
    }

    public class ActivityManager : Java.Lang.Object
    {
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) => AndroidHost.RunningServices().Take(maxNum).Select(t => new RunningServiceInfo { Service = new ComponentName(AndroidHost.PackageName, t.FullName) }).ToList();

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
        }
    }

    /// <summary>A window shown over the screen; the host lists it while it shows.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly FrameLayout content;

        public Dialog(Context context) : this(context, 0) { }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
            content = new FrameLayout(context);
            Window = new Window(context, content);
        }

        public Context Context { get; }
        public Activity OwnerActivity => Context as Activity;
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;

        public virtual void SetContentView(View view)
        {
            content.RemoveAllViews();
            content.AddView(view);
        }

        public View FindViewById(int id) => content.FindViewById(id);

        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Each call adds another handler to ShowEvent, so listeners set earlier still fire.
        /// Android's setOnShowListener replaces the previous listener.
        /// </summary>
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => ShowEvent += (s, e) => listener.OnShow(this);
        /// <summary>
        /// A plain Dialog drops the title in this stub, while Android shows it in the dialog
        /// window's title.
        /// </summary>
        public virtual void SetTitle(string title) { }
        public void SetTitle(int titleId) => SetTitle(Context.GetString(titleId));
        public virtual Bundle OnSaveInstanceState() => new Bundle();
        public virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            AndroidHost.ShowDialog(this);
            OnShown();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void OnShown() { }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.HideDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            Dismiss();
        }
    }

    /// <summary>
    /// A dialog with a title, a message, a list of items and up to three buttons. Its buttons are
    /// Button views (GetButton(DialogInterface.ButtonPositive) and so on): PerformClick presses
    /// one, which calls its listener and dismisses the dialog.
    /// </summary>
    public class AlertDialog : Dialog
    {
        internal string title;
        internal string message;
        internal string[] items;
        internal EventHandler<DialogClickEventArgs> itemHandler;
        internal bool multiChoice;
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();

        protected internal AlertDialog(Context context) : base(context) { }

        public string Title => title;
        public string Message => message;
        public IList<string> Items => items ?? Array.Empty<string>();

        public override void SetTitle(string title) => this.title = title;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);

        /// <summary>
        /// This gives null for a button that was never set, and it makes the Button on the first
        /// call, even before Show. In Android the button views exist only once the dialog is
        /// created, and an unset button is hidden rather than null.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            if (!buttons.TryGetValue(whichButton, out var button))
                return null;
            if (!buttonViews.TryGetValue(whichButton, out var view))
            {
                buttonViews[whichButton] = view = new Button(Context) { Text = button.Text };
                view.Click += (s, e) => Press(whichButton);
            }
            return view;
        }

        /// <summary>Taps one of the dialog's list items: a plain list closes, a check list stays open.</summary>
        public void PickItem(int index)
        {
            itemHandler?.Invoke(this, new DialogClickEventArgs(index));
            if (!multiChoice)
                Dismiss();
        }

        void Press(int whichButton)
        {
            buttons[whichButton].Handler?.Invoke(this, new DialogClickEventArgs(whichButton));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            public Builder SetView(View view) { dialog.SetContentView(view); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogInterface.ButtonPositive, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(dialog.Context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogInterface.ButtonNegative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogInterface.ButtonNeutral, text, handler); return this; }

            /// <summary>A list of check boxes: each tap toggles one and tells the listener.</summary>
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, IDialogInterfaceOnMultiChoiceClickListener listener)
            {
                dialog.items = items;
                dialog.itemHandler = (s, e) =>
                {
                    checkedItems[e.Which] = !checkedItems[e.Which];
                    listener?.OnClick(dialog, e.Which, checkedItems[e.Which]);
                };
                dialog.multiChoice = true;
                return this;
            }

            /// <summary>
            /// Create and Show give back the same AlertDialog on every call, whereas Android's
            /// Builder makes a new dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>A time picker: UpdateTime is the host's choice; the positive button reports the time set.</summary>
    public class TimePickerDialog : AlertDialog
    {
        int hour;
        int minute;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            hour = hourOfDay;
            this.minute = minute;
            SetButton(DialogInterface.ButtonPositive, "OK", (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(hour, this.minute)));
            SetButton(DialogInterface.ButtonNegative, "Cancel", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            hour = hourOfDay;
            minute = minuteOfHour;
        }

        public override Bundle OnSaveInstanceState()
        {
            var state = new Bundle();
            state.PutInt("hour", hour);
            state.PutInt("minute", minute);
            return state;
        }

        public override void OnRestoreInstanceState(Bundle savedInstanceState) => UpdateTime(savedInstanceState.GetInt("hour", hour), savedInstanceState.GetInt("minute", minute));

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(GravityFlags gravity) : base(WrapContent, MatchParent) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public NotificationFlags Flags { get; set; }
    }

    [Flags]
    public enum NotificationFlags
    {
        Insistent = 4,
        AutoCancel = 16,
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => AndroidHost.Notify(id, notification);
        public void Cancel(int id) => AndroidHost.CancelNotification(id);
        /// <summary>
        /// This stub keeps no channels, and NotificationChannel ignores its name and importance and
        /// its sound and vibration setters do nothing. Android registers the channel with the
        /// system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }

        public string Id { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }

        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { }
        public void SetVibrationPattern(long[] vibrationPattern) { }
        public void EnableVibration(bool vibration) { }
    }

    public enum NotificationVisibility
    {
        Private = 0,
        Public = 1,
    }

    /// <summary>The lock screen: the phone is never locked.</summary>
    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>
        /// This does nothing and never notifies the callback. Android tells the callback whether
        /// the keyguard was dismissed.
        /// </summary>
        public void RequestDismissKeyguard(Activity activity, Java.Lang.Object callback) { }
    }

    /// <summary>Downloads: a completed download is told to the host.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        /// <summary>
        /// No download entry is added and no notification is shown, whatever showNotification says,
        /// and the id is always 1. Android adds an entry and returns its new id.
        /// </summary>
        public long AddCompletedDownload(string title, string description, bool isMediaScannerScannable, string mimeType, string path, long length, bool showNotification)
        {
            AndroidHost.ShowMessage("Downloaded " + path);
            return 1;
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
        Max = 5,
    }

    /// <summary>The intent a notification opens when the host taps it.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, Intent intent) { Context = context; Intent = intent; }

        internal Context Context { get; }
        internal Intent Intent { get; }

        /// <summary>
        /// requestCode and flags are ignored, and each call makes a new PendingIntent. Android
        /// returns the existing PendingIntent for an equal intent and request code, and
        /// UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);

        public void Send() => Context.StartActivity(Intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
    }
}
