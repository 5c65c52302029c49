// Stand-in for Android.Support.V4.App (the support library's fragments): FragmentActivity drives
// its FragmentManager along its own lifecycle; transactions add, replace and remove fragments,
// whose views go into the container view the transaction names (found by id), and the back stack
// undoes them; DialogFragment shows its Dialog; ListFragment binds its list; FragmentPagerAdapter
// makes the pages of a ViewPager; NotificationCompat builds notifications for the host's list.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentActivity() { }

        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this, null);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.MoveTo(Fragment.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.MoveTo(Fragment.Started);
        }

        /// <summary>Fragments resume after the activity's OnResume, as in onPostResume.</summary>
        internal override void PostResume() => SupportFragmentManager.MoveTo(Fragment.Resumed);

        protected override void OnPause()
        {
            SupportFragmentManager.MoveTo(Fragment.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.MoveTo(Fragment.ViewCreated);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.MoveTo(Fragment.Initializing);
            base.OnDestroy();
        }

        /// <summary>Back pops the fragment back stack first, then finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Every fragment of this activity's manager gets every result with the request code
            // unchanged, and child fragments get none; the support library gives the result only
            // to the fragment that asked for it.
            foreach (var fragment in SupportFragmentManager.Fragments)
                fragment.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// A part of a screen with its own lifecycle, moved by its FragmentManager to the state of the
    /// activity (or parent fragment) that holds it.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;

        internal int state;
        internal FragmentManager manager;
        internal ViewGroup container;
        FragmentManager children;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity => manager?.Activity;
        public Context Context => Activity;
        public View View { get; private set; }
        public Bundle Arguments { get; set; }
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => manager != null && manager.Fragments.Contains(this);
        public bool IsResumed => state == Resumed;
        public bool IsDetached => manager == null;
        public bool IsRemoving { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public FragmentManager FragmentManager => manager;
        public FragmentManager ChildFragmentManager => children ??= new FragmentManager(null, this);
        public Resources Resources => Context.Resources;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void OnLowMemory() { }
        /// <summary>
        /// Always false; the support library gives true after the user has denied the permission
        /// without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public string GetString(int resId) => Context.GetString(resId);
        public void StartActivity(Intent intent) => Context.StartActivity(intent);
        public void RequestPermissions(string[] permissions, int requestCode) => Activity.RequestPermissions(permissions, requestCode);

        /// <summary>Runs the lifecycle calls between the fragment's state and the target state.</summary>
        internal void MoveTo(int target)
        {
            while (state < target)
            {
                switch (state)
                {
                    case Initializing:
                        OnAttach(Context);
                        OnCreate(null);
                        break;
                    case Created:
                        View = OnCreateView(LayoutInflater, container, null);
                        if (View != null)
                        {
                            if (View.Parent is ViewGroup oldParent)
                                oldParent.RemoveView(View);
                            container?.AddView(View);
                            OnViewCreated(View, null);
                        }
                        OnActivityCreated(null);
                        OnViewStateRestored(null);
                        break;
                    case ViewCreated:
                        OnStart();
                        break;
                    case Started:
                        OnResume();
                        break;
                }
                state++;
                children?.MoveTo(state);
            }
            while (state > target)
            {
                children?.MoveTo(state - 1);
                switch (state)
                {
                    case Resumed:
                        OnPause();
                        break;
                    case Started:
                        OnStop();
                        break;
                    case ViewCreated:
                        OnDestroyView();
                        if (View?.Parent is ViewGroup parent)
                            parent.RemoveView(View);
                        View = null;
                        break;
                    case Created:
                        OnDestroy();
                        OnDetach();
                        break;
                }
                state--;
            }
        }
    }

    /// <summary>Holds the fragments of an activity or of a parent fragment and runs their transactions.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<(string Name, List<(FragmentTransaction.Op Op, Fragment Fragment, int ContainerId, string Tag)> Removed, List<Fragment> Added)> backStack = new List<(string, List<(FragmentTransaction.Op, Fragment, int, string)>, List<Fragment>)>();
        /// <summary>Commits and pops not yet run, in the order they were asked for, as Android queues them.</summary>
        readonly List<Action> pending = new List<Action>();
        int level;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            Parent = parent;
        }

        readonly FragmentActivity activity;
        internal FragmentActivity Activity => activity ?? Parent?.Activity;
        internal Fragment Parent { get; }

        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.Id == id);

        public void PopBackStack() => Enqueue(() => Pop());

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return Pop();
        }

        /// <summary>Undoes the last transaction put on the back stack.</summary>
        bool Pop()
        {
            if (backStack.Count == 0)
                return false;
            var entry = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            foreach (var fragment in entry.Added)
                Remove(fragment);
            foreach (var removed in entry.Removed)
                Add(removed.Fragment, removed.ContainerId, removed.Tag);
            return true;
        }

        public bool ExecutePendingTransactions()
        {
            var any = false;
            while (pending.Count > 0)
            {
                var action = pending[0];
                pending.RemoveAt(0);
                action();
                any = true;
            }
            return any;
        }

        internal void Enqueue(FragmentTransaction transaction) => Enqueue(() => Run(transaction));

        void Enqueue(Action action)
        {
            pending.Add(action);
            MainThread.Post(() => ExecutePendingTransactions());
        }

        internal void Run(FragmentTransaction transaction)
        {
            var removed = new List<(FragmentTransaction.Op, Fragment, int, string)>();
            var addedNow = new List<Fragment>();
            foreach (var (op, fragment, containerId, tag) in transaction.ops)
            {
                if (op == FragmentTransaction.Op.Replace)
                {
                    foreach (var old in added.Where(f => f.Id == containerId && f != fragment).ToList())
                    {
                        removed.Add((op, old, old.Id, old.Tag));
                        Remove(old);
                    }
                }
                if (op == FragmentTransaction.Op.Remove)
                {
                    if (added.Contains(fragment))
                        removed.Add((op, fragment, fragment.Id, fragment.Tag));
                    Remove(fragment);
                }
                else
                {
                    Add(fragment, containerId, tag);
                    addedNow.Add(fragment);
                }
            }
            if (transaction.backStackName != null || transaction.addToBackStack)
                backStack.Add((transaction.backStackName, removed, addedNow));
        }

        /// <summary>Adds a fragment whose view goes into this container view (a ViewPager's page).</summary>
        internal void AddNow(ViewGroup container, Fragment fragment, string tag) => Add(fragment, container.Id, tag, container);

        void Add(Fragment fragment, int containerId, string tag, ViewGroup containerView = null)
        {
            if (added.Contains(fragment))
                return;
            added.Add(fragment);
            fragment.manager = this;
            fragment.IsRemoving = false;
            fragment.Id = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.container = containerView ?? (containerId == 0 ? null : (Parent?.View ?? Activity?.Window.DecorView)?.FindViewById<ViewGroup>(containerId));
            fragment.MoveTo(level);
        }

        void Remove(Fragment fragment)
        {
            if (!added.Remove(fragment))
                return;
            fragment.IsRemoving = true;
            fragment.MoveTo(Fragment.Initializing);
            fragment.manager = null;
        }

        /// <summary>Moves every fragment to the holder's state, after running pending transactions.</summary>
        internal void MoveTo(int target)
        {
            if (target > level)
                ExecutePendingTransactions();
            level = target;
            foreach (var fragment in added.ToList())
                fragment.MoveTo(target);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal enum Op { Add, Replace, Remove }

        readonly FragmentManager manager;
        internal readonly List<(Op Op, Fragment Fragment, int ContainerId, string Tag)> ops = new List<(Op, Fragment, int, string)>();
        internal string backStackName;
        internal bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { ops.Add((Op.Add, fragment, 0, tag)); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add((Op.Add, fragment, containerViewId, null)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add((Op.Replace, fragment, containerViewId, null)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { ops.Add((Op.Replace, fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add((Op.Remove, fragment, 0, null)); return this; }
        public FragmentTransaction AddToBackStack(string name) { addToBackStack = true; backStackName = name; return this; }
        /// <summary>
        /// The animation resources are ignored, so fragments change with no animation.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        /// <summary>
        /// Always returns 0; the support library returns the back stack entry's id when
        /// AddToBackStack was called and a negative number otherwise.
        /// </summary>
        public int Commit() { manager.Enqueue(this); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }

    /// <summary>A fragment shown in its Dialog: the dialog shows while the fragment is started.</summary>
    public class DialogFragment : Fragment, IDialogInterface
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }
        public virtual int Theme => 0;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context, Theme);

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public virtual void Dismiss()
        {
            if (IsAdded)
                FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        void IDialogInterface.Cancel() => Dismiss();

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog = OnCreateDialog(savedInstanceState);
            if (View != null)
            {
                if (View.Parent is ViewGroup parent)
                    parent.RemoveView(View);
                Dialog.SetContentView(View);
            }
            Dialog.DismissEvent += (s, e) => Dismiss();
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            var dialog = Dialog;
            Dialog = null;
            dialog?.Dismiss();
        }
    }

    /// <summary>A fragment showing a list: ListView is the list in its view (id @android:id/list), bound to ListAdapter.</summary>
    public class ListFragment : Fragment
    {
        IListAdapter adapter;
        ListView list;

        public ListFragment() { }

        public ListView ListView => list;

        public IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                if (list != null)
                    list.Adapter = value;
            }
        }

        /// <summary>
        /// A bare ListView is the whole view here; the support library's default view also holds a
        /// progress indicator and an empty-list text around the list.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            new ListView(Context) { Id = Android.Resource.Id.List };

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            list = view as ListView ?? view.FindViewById<ListView>(Android.Resource.Id.List);
            if (list == null)
                return;
            list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
            if (adapter != null)
                list.Adapter = adapter;
        }

        public override void OnDestroyView()
        {
            list = null;
            base.OnDestroyView();
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        public void SetSelection(int position) => list?.SetSelection(position);
    }

    /// <summary>Pages of a ViewPager made from fragments: each page's fragment is added to the manager in the pager.</summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;

        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            if (!fragment.IsAdded)
                manager.AddNow(container, fragment, "android:switcher:" + container.Id + ":" + GetItemId(position));
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (@object is Fragment fragment && fragment.IsAdded)
                manager.Run(manager.BeginTransaction().Remove(fragment));
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
    }

    /// <summary>
    /// Saves no fragment state and behaves exactly like FragmentPagerAdapter; the support library's
    /// version saves each removed page's state and restores it when the page is made again.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false, as in Fragment.ShouldShowRequestPermissionRationale above.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }

    /// <summary>Builds the notification the host lists: its title, text, the intent a tap opens and whether the tap clears it.</summary>
    public class NotificationCompat
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityMax = 2;
        public const int BadgeIconSmall = 1;
        public const string CategoryCall = "call";
        public const string CategoryEvent = "event";
        public const string CategoryMessage = "msg";

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            /// <summary>
            /// The context and channel id are ignored.
            /// </summary>
            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            /// <summary>
            /// The icon, sound, priority, badge icon type, category and vibration pattern setters
            /// here all ignore their argument; the support library stores each on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) { notification.Flags = autoCancel ? notification.Flags | NotificationFlags.AutoCancel : notification.Flags & ~NotificationFlags.AutoCancel; return this; }
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetBadgeIconType(int icon) => this;
            public Builder SetCategory(string category) => this;
            public Builder SetVibrate(long[] pattern) => this;
            /// <summary>
            /// Returns the same Notification on every call, so changes made through the builder
            /// after Build also change notifications built before; the support library makes a new
            /// Notification each time.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}
