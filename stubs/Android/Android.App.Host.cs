// Stand-in for the Android system itself (the activity manager, service manager, notification
// shade and window manager): AndroidHost starts the app's Application and its launcher activity,
// keeps the back stack of activities and drives their lifecycles, runs services, delivers push
// messages and lists the dialogs, toasts and notifications on screen. A host program (the phone)
// drives the app through it. All app code runs on the UI thread (Xamarin.Essentials.MainThread).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Essentials;

namespace Android.App
{
    public static class AndroidHost
    {
        enum State { Created, Started, Resumed, Paused, Stopped, Destroyed }

        sealed class RunningService
        {
            public Service Service;
            public Intent Intent;
            public IBinder Binder;
            public bool Started;
            public readonly List<IServiceConnection> Connections = new List<IServiceConnection>();
        }

        static readonly object gate = new object();
        static readonly List<Activity> activities = new List<Activity>();
        static readonly Dictionary<Activity, State> states = new Dictionary<Activity, State>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> messages = new List<string>();
        static readonly List<string> opened = new List<string>();
        static readonly Dictionary<int, Notification> notifications = new Dictionary<int, Notification>();
        static readonly Dictionary<System.Type, RunningService> services = new Dictionary<System.Type, RunningService>();
        static readonly Dictionary<Activity, IMenu> menus = new Dictionary<Activity, IMenu>();
        static Android.Support.V7.Widget.PopupMenu popup;
        static Assembly app;
        static int lastStartId;

        /// <summary>The app's Application object, made by Start.</summary>
        public static Application Application { get; private set; }

        public static string PackageName { get; private set; } = "app";

        /// <summary>The back stack, bottom first; the last one is in front.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (gate) return activities.ToArray(); } }

        /// <summary>The activity in front, or null when none is open.</summary>
        public static Activity Current { get { lock (gate) return activities.LastOrDefault(); } }

        /// <summary>Dialogs showing now (AlertDialog, dialog fragments), the last one on top.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (gate) return dialogs.ToArray(); } }

        /// <summary>Toast and Snackbar texts, oldest first.</summary>
        public static IReadOnlyList<string> Messages { get { lock (gate) return messages.ToArray(); } }

        /// <summary>What the app asked the system to open outside itself (web pages, dialer, share, other apps).</summary>
        public static IReadOnlyList<string> Opened { get { lock (gate) return opened.ToArray(); } }

        /// <summary>Notifications in the shade, by id.</summary>
        public static IReadOnlyDictionary<int, Notification> Notifications { get { lock (gate) return new Dictionary<int, Notification>(notifications); } }

        /// <summary>True while no screen of the app is in front: none is open, or its task is behind the home screen.</summary>
        public static bool InBackground { get { var top = Current; return top == null || StateOf(top) >= State.Stopped; } }

        /// <summary>Services running now.</summary>
        public static IReadOnlyList<Service> Services { get { lock (gate) return services.Values.Select(s => s.Service).ToArray(); } }

        /// <summary>
        /// Starts the app from its assembly as Android would: reads its resources (resourcesPath, or
        /// Resources beside the program), creates the [Application] class and calls OnCreate, then
        /// opens the [Activity(MainLauncher = true)] screen. Returns once the launcher has resumed.
        /// </summary>
        public static void Start(Assembly appAssembly, string resourcesPath = null)
        {
            app = appAssembly;
            if (resourcesPath != null)
                AppResources.Root = resourcesPath;
            AppResources.Load(appAssembly);
            PackageName = appAssembly.GetName().Name;
            Run(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
                var applicationType = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                Application = applicationType == null ? new Application() : (Application)Create(applicationType);
                Application.OnCreate();
            });
            var launcher = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");
            Run(() => Application.StartActivity(new Intent(Application, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask)));
            Run(() => { });
        }

        /// <summary>An intent for the app's [Activity(MainLauncher = true)], or null before Start.</summary>
        internal static Intent LaunchIntent() =>
            app?.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true) is System.Type launcher
                ? new Intent(Application, launcher).SetAction(Intent.ActionMain) : null;

        /// <summary>Runs the action on the UI thread and waits for it; its exception is thrown here.</summary>
        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        /// <summary>Runs the function on the UI thread and returns its result.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (MainThread.IsMainThread)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThread.Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// A user's tap: the view must be shown and enabled; a Touch handler (or the view's OnTouchEvent)
        /// gets the touch first (and may take it), else the view's Click is raised (a check box toggles),
        /// else that of the view holding it; a list item with no Click of its own is a tap on the list (ItemClick).
        /// </summary>
        public static void Tap(View view) => Run(() =>
        {
            if (!view.IsShown || !view.Enabled)
                throw new InvalidOperationException("The view is " + (view.IsShown ? "disabled" : "not shown") + ".");
            if (view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 0)) | view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, 0)))
                return;
            var handled = view.PerformClick();
            // As on Android, a tap that the view doesn't take goes to the view that holds it.
            while (!handled && !(view.Parent is AdapterView) && view.Parent is View parent)
                handled = (view = parent).PerformClick();
            if (!handled && view.Parent is AdapterView list)
            {
                var position = list.IndexOfChild(view) - list.headers.Count;
                if (position >= 0 && position < list.Count)
                    list.PerformItemClick(view, position, list.RawAdapter.GetItemId(position));
            }
        });

        /// <summary>
        /// A push message, as FCM delivers one: the app's FirebaseMessagingService is started (if it
        /// is not running) and gets it in OnMessageReceived.
        /// </summary>
        public static void Push(IDictionary<string, string> data, string from = null) =>
            Run(() => Messaging().OnMessageReceived(new Firebase.Messaging.RemoteMessage(from, data)));

        /// <summary>A new push token, as FCM hands one to the app's FirebaseMessagingService (OnNewToken).</summary>
        public static void NewToken(string token) => Run(() => Messaging().OnNewToken(token));

        static Firebase.Messaging.FirebaseMessagingService Messaging()
        {
            var type = app?.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("The app has no FirebaseMessagingService.");
            return (Firebase.Messaging.FirebaseMessagingService)Ensure(type, new Intent(Application, type), true).Service;
        }

        /// <summary>The home button: the app's task goes behind the home screen.</summary>
        public static void Home() => Run(MoveTaskToBack);

        /// <summary>The app's icon in the launcher: its task comes back to the front as it was left, or the launcher activity opens when none is open.</summary>
        public static void OpenApp() => Run(() =>
        {
            if (Current is Activity top)
                Step(top, State.Resumed);
            else
                Application.StartActivity(LaunchIntent().AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask));
        });

        /// <summary>A user's tap on a web link: a VIEW intent for the URL, which the app's intent filters or else the browser take.</summary>
        public static void OpenLink(string url) => Run(() => Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask)));

        /// <summary>A user's swipe to the end of a list: it reports its rows in view (Scroll, or a RecyclerView's scroll listeners).</summary>
        public static void ScrollToEnd(View list) => Run(() =>
        {
            if (list is Android.Support.V7.Widget.RecyclerView recycler)
                recycler.ScrollToEnd();
            else
                ((AbsListView)list).ScrollToEnd();
        });

        /// <summary>A user's typing: replaces the text of the field, raising TextChanged.</summary>
        public static void Type(TextView view, string text) => Run(() =>
        {
            view.RequestFocus();
            view.Text = text;
        });

        /// <summary>The device's back key: cancels the dialog on top (if it may be), else goes to the activity in front.</summary>
        public static void Back() => Run(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog == null)
                Current?.OnBackPressed();
            else if (dialog.Cancelable)
                dialog.Cancel();
        });

        /// <summary>The toolbar's up arrow: the home menu item, then OnSupportNavigateUp.</summary>
        public static void NavigateUp() => Run(() =>
        {
            var activity = Current;
            if (activity != null && !activity.OnOptionsItemSelected(new MenuItem(null, Android.Resource.Id.Home, "Up", null)) && activity is AppCompatActivity compat)
                compat.OnSupportNavigateUp();
        });

        /// <summary>The options menu of the activity in front, as its OnCreateOptionsMenu builds it.</summary>
        public static IMenu OptionsMenu() => Run(() =>
        {
            var activity = Current;
            if (activity == null)
                return null;
            lock (gate)
                if (menus.TryGetValue(activity, out var built))
                    return built;
            var menu = new Menu(activity.OnOptionsItemSelected);
            if (!activity.OnCreateOptionsMenu(menu))
                menu.Clear();
            lock (gate)
                menus[activity] = menu;
            return menu;
        });

        /// <summary>Picks a menu item (options, toolbar or popup menu): its owner's handler gets it.</summary>
        public static void SelectMenuItem(IMenuItem item) => Run(() => ((MenuItem)item).Select());

        /// <summary>The popup menu showing now, or null.</summary>
        public static Android.Support.V7.Widget.PopupMenu Popup { get { lock (gate) return popup; } }

        /// <summary>Taps a notification: opens what it points to; an auto-cancel one leaves the shade.</summary>
        public static void TapNotification(int id)
        {
            Notification notification;
            lock (gate)
            {
                notifications.TryGetValue(id, out notification);
                if (notification != null && notification.Flags.HasFlag(NotificationFlags.AutoCancel))
                    notifications.Remove(id);
            }
            Run(() => notification?.ContentIntent?.Send());
        }

        /// <summary>The name of a view id in the app's Resource.Id ("btnSignIn"), or null.</summary>
        public static string IdName(int id)
        {
            var name = AppResources.NameOf(id);
            return name != null && name.StartsWith("id/", StringComparison.Ordinal) ? name.Substring(3) : null;
        }

        internal static void InvalidateMenu(Activity activity)
        {
            lock (gate)
                menus.Remove(activity);
        }

        internal static void ShowPopup(Android.Support.V7.Widget.PopupMenu menu)
        {
            lock (gate)
                popup = menu;
        }

        internal static void HidePopup(Android.Support.V7.Widget.PopupMenu menu)
        {
            lock (gate)
                if (popup == menu)
                    popup = null;
        }

        internal static void ShowMessage(string text)
        {
            lock (gate)
                messages.Add(text);
        }

        internal static void ShowDialog(Dialog dialog)
        {
            lock (gate)
                dialogs.Add(dialog);
        }

        internal static void HideDialog(Dialog dialog)
        {
            lock (gate)
                dialogs.Remove(dialog);
        }

        internal static void Notify(int id, Notification notification)
        {
            lock (gate)
                notifications[id] = notification;
        }

        internal static void CancelNotification(int? id)
        {
            lock (gate)
            {
                if (id == null)
                    notifications.Clear();
                else
                    notifications.Remove(id.Value);
            }
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            MainThread.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

        /// <summary>A new handle on a system service, as Android gives; the service's state is shared.</summary>
        internal static Java.Lang.Object GetSystemService(Context context, string name) => name switch
        {
            Context.LayoutInflaterService => LayoutInflater.From(context),
            Context.ActivityService => new ActivityManager(),
            Context.AudioService => new AudioManager(),
            Context.ClipboardService => new ClipboardManager(),
            Context.DownloadService => new DownloadManager(),
            Context.KeyguardService => new KeyguardManager(),
            Context.InputMethodService => new InputMethodManager(),
            Context.NotificationService => new NotificationManager(),
            _ => null,
        };

        static object Create(System.Type type)
        {
            var plain = type.GetConstructor(System.Type.EmptyTypes);
            if (plain != null)
                return plain.Invoke(null);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { JNIEnv.NewHandle(), JniHandleOwnership.DoNotTransfer }, null);
        }

        /// <summary>The activity an intent names: its class, or one whose [IntentFilter] takes its action and data.</summary>
        static System.Type Resolve(Intent intent)
        {
            if (intent.Component?.ManagedType != null)
                return intent.Component.ManagedType;
            if (app == null || intent.Action == null)
                return null;
            return app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action) && (intent.Data?.Scheme == null || Takes(f, intent.Data))));
        }

        /// <summary>Android's data test of a filter: its scheme, its hosts ("*." for any subdomain) and its path or path prefix, where it names them.</summary>
        static bool Takes(IntentFilterAttribute f, Android.Net.Uri data) =>
            (f.DataScheme == data.Scheme || (f.DataSchemes?.Contains(data.Scheme) ?? false))
            && (f.DataHosts == null || f.DataHosts.Any(h => h == data.Host || (h.StartsWith("*.") && (data.Host ?? "").EndsWith(h.Substring(1)))))
            && ((f.DataPath == null && f.DataPathPrefix == null) || data.Path == f.DataPath || (f.DataPathPrefix != null && data.Path.StartsWith(f.DataPathPrefix)));

        internal static void StartActivity(Intent intent)
        {
            var type = Resolve(intent);
            if (type == null)
            {
                lock (gate)
                    opened.Add(intent.Action + " " + intent.Data + string.Concat(new[] { Intent.ExtraSubject, Intent.ExtraText }.Where(intent.HasExtra).Select(e => " " + intent.GetStringExtra(e))));
                return;
            }
            MainThread.Post(() => Launch(type, new Intent(intent)));
        }

        static void Launch(System.Type type, Intent intent)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
                FinishAll();
            var top = Current;
            var existing = Activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            var singleTop = attribute.LaunchMode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
            var clearTop = attribute.LaunchMode == LaunchMode.SingleTask || attribute.LaunchMode == LaunchMode.SingleInstance || intent.Flags.HasFlag(ActivityFlags.ClearTop);
            if (existing != null && (clearTop || (singleTop && existing == top)))
            {
                foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
                    Destroy(above, false);
                if (existing == top && StateOf(existing) == State.Resumed)
                {
                    Step(existing, State.Paused);
                    existing.PerformNewIntent(intent);
                    Step(existing, State.Resumed);
                }
                else
                {
                    existing.PerformNewIntent(intent);
                    Step(existing, State.Resumed);
                }
                return;
            }
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            if (top != null && StateOf(top) == State.Resumed)
                Step(top, State.Paused);
            lock (gate)
            {
                activities.Add(activity);
                states[activity] = State.Destroyed;
            }
            Step(activity, State.Resumed);
            if (top != null && top != activity && !top.IsFinishing)
            {
                Step(top, State.Stopped);
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Destroy(top, false);
            }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            MainThread.Post(() => Destroy(activity, true));
        }

        /// <summary>The task goes behind the home screen: its activities stop but stay on the back stack.</summary>
        internal static void MoveTaskToBack()
        {
            foreach (var activity in Activities.Reverse())
                Step(activity, State.Stopped);
        }

        internal static void FinishAll()
        {
            foreach (var activity in Activities.Reverse())
                Destroy(activity, false);
        }

        /// <summary>Takes an activity off the back stack; the one below it comes to front when it was in front.</summary>
        static void Destroy(Activity activity, bool resumeNext)
        {
            activity.IsFinishing = true;
            bool wasTop;
            lock (gate)
            {
                if (!activities.Contains(activity))
                    return;
                wasTop = activities.Last() == activity;
            }
            if (StateOf(activity) == State.Resumed)
                Step(activity, State.Paused);
            lock (gate)
            {
                activities.Remove(activity);
                menus.Remove(activity);
            }
            var next = Current;
            if (wasTop && resumeNext && next != null)
                Step(next, State.Resumed);
            Step(activity, State.Destroyed);
            lock (gate)
                states.Remove(activity);
            foreach (var dialog in Dialogs.Where(d => d.Context == activity))
                HideDialog(dialog);
        }

        static State StateOf(Activity activity)
        {
            lock (gate)
                return states.TryGetValue(activity, out var state) ? state : State.Destroyed;
        }

        /// <summary>Moves an activity through its lifecycle calls to the given state.</summary>
        static void Step(Activity activity, State target)
        {
            var state = StateOf(activity);
            var callbacks = Application?.callbacks.ToArray() ?? Array.Empty<Application.IActivityLifecycleCallbacks>();
            void Set(State s) { lock (gate) states[activity] = s; state = s; }
            if (target == State.Resumed || target == State.Paused && state != State.Resumed)
            {
                if (state == State.Destroyed && !activity.IsDestroyed)
                {
                    activity.PerformCreate(null);
                    Set(State.Created);
                    foreach (var callback in callbacks) callback.OnActivityCreated(activity, null);
                }
                if (state == State.Stopped)
                    activity.PerformRestart();
                if (state == State.Created || state == State.Stopped)
                {
                    activity.PerformStart();
                    Set(State.Started);
                    foreach (var callback in callbacks) callback.OnActivityStarted(activity);
                }
                if (target == State.Resumed && state != State.Resumed)
                {
                    // Android tells the callbacks from the base OnResume, so the screen's own resume work sees it.
                    foreach (var callback in callbacks) callback.OnActivityResumed(activity);
                    activity.PerformResume();
                    Set(State.Resumed);
                }
                return;
            }
            if (state == State.Resumed)
            {
                activity.PerformPause();
                Set(State.Paused);
                foreach (var callback in callbacks) callback.OnActivityPaused(activity);
            }
            if (target == State.Paused)
                return;
            if (state == State.Paused || state == State.Started)
            {
                activity.PerformStop();
                Set(State.Stopped);
                foreach (var callback in callbacks) callback.OnActivityStopped(activity);
            }
            if (target == State.Destroyed && (state == State.Stopped || state == State.Created) && !activity.IsDestroyed)
            {
                activity.PerformDestroy();
                activity.IsDestroyed = true;
                Set(State.Destroyed);
                foreach (var callback in callbacks) callback.OnActivityDestroyed(activity);
            }
        }

        internal static IEnumerable<System.Type> RunningServices()
        {
            lock (gate)
                return services.Keys.ToArray();
        }

        static RunningService Ensure(System.Type type, Intent intent, bool create)
        {
            RunningService running;
            lock (gate)
                services.TryGetValue(type, out running);
            if (running != null || !create)
                return running;
            running = new RunningService { Service = (Service)Create(type), Intent = intent };
            lock (gate)
                services[type] = running;
            running.Service.OnCreate();
            return running;
        }

        internal static ComponentName StartService(Context context, Intent intent)
        {
            var type = intent.Component?.ManagedType;
            if (type == null)
                return null;
            MainThread.Post(() =>
            {
                var running = Ensure(type, intent, true);
                running.Started = true;
                running.Service.OnStartCommand(intent, 0, Interlocked.Increment(ref lastStartId));
            });
            return intent.Component;
        }

        internal static void StopService(Service service) => MainThread.Post(() =>
        {
            var running = Ensure(service.GetType(), null, false);
            if (running == null)
                return;
            running.Started = false;
            StopIfUnused(service.GetType(), running);
        });

        static void StopIfUnused(System.Type type, RunningService running)
        {
            if (running.Started || running.Connections.Count > 0)
                return;
            lock (gate)
                services.Remove(type);
            running.Service.OnDestroy();
        }

        internal static bool BindService(Context context, Intent intent, IServiceConnection connection, Bind flags)
        {
            var type = intent.Component?.ManagedType;
            if (type == null)
                return false;
            MainThread.Post(() =>
            {
                var running = Ensure(type, intent, flags.HasFlag(Bind.AutoCreate));
                if (running == null)
                    return;
                running.Binder ??= running.Service.OnBind(intent);
                running.Connections.Add(connection);
                connection.OnServiceConnected(intent.Component, running.Binder);
            });
            return true;
        }

        internal static void UnbindService(IServiceConnection connection) => MainThread.Post(() =>
        {
            KeyValuePair<System.Type, RunningService> entry;
            lock (gate)
                entry = services.FirstOrDefault(s => s.Value.Connections.Contains(connection));
            if (entry.Value == null)
                return;
            entry.Value.Connections.Remove(connection);
            if (entry.Value.Connections.Count > 0)
                return;
            entry.Value.Service.OnUnbind(entry.Value.Intent);
            entry.Value.Binder = null;
            StopIfUnused(entry.Key, entry.Value);
        });

        /// <summary>Sends await continuations of UI code back to the UI thread, as Android's looper does.</summary>
        sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        }
    }
}
