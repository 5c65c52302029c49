// Stand-in for Android.Views: a View tree with ids, visibility, enabled state and the events the
// host raises (PerformClick raises Click, DispatchTouchEvent Touch, RequestFocus FocusChange, taking focus from the view that had it); ViewGroup
// holds children so FindViewById finds them; LayoutInflater builds views from the app's
// Resources/layout XML; menus come from Resources/menu XML; Window holds the activity's views.
// Nothing is measured or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Xamarin.Essentials;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        Top = 48,
        Bottom = 80,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Start = 8388611,
        End = 8388613,
        HorizontalGravityMask = 7,
        VerticalGravityMask = 112,
    }

    public interface IViewParent : IJavaObject
    {
    }

    public static class Gravity
    {
        public static bool IsVertical(GravityFlags gravity) => (gravity & GravityFlags.VerticalGravityMask) != 0;
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;
        bool enabled = true;
        internal bool offscreen;

        public View(Context context) { Context = context; }
        /// <summary>As on Android, the constructor reads android:clickable from the attributes.</summary>
        public View(Context context, IAttributeSet attrs) : this(context) { Clickable = attrs?.GetAttributeValue(null, "clickable") == "true"; }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }
        public virtual int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Resources Resources => Context.Resources;

        public virtual ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        /// <summary>On screen: this view and its parents are Visible (and not a ViewPager's other pages).</summary>
        public bool IsShown => !offscreen && Visibility == ViewStates.Visible && (!(Parent is View parent) || parent.IsShown);

        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Clickable { get; set; }
        public bool IsFocused { get; private set; }
        public float Alpha { get; set; } = 1;
        public float Elevation { get; set; }
        public int NextFocusDownId { get; set; } = -1;
        public PorterDuff.Mode BackgroundTintMode { get; set; }
        /// <summary>
        /// Width, Height, MeasuredWidth and MeasuredHeight are always 0 in this stub. On Android
        /// they hold the sizes from the last measure and layout pass.
        /// </summary>
        public int Width => 0;
        public int Height => 0;
        public int MeasuredWidth => 0;
        public int MeasuredHeight => 0;
        public Drawable Background { get; set; }
        public virtual ColorStateList BackgroundTintList { get; set; }
        /// <summary>
        /// This stub always gives null. On Android an attached view gives its window's token.
        /// </summary>
        public IBinder WindowToken => null;
        public bool HasOnClickListeners => Click != null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref lastGeneratedId);
        static int lastGeneratedId = 0x00100000;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public View FindViewById(int id) => FindViewTraversal(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewTraversal(v => Equals(v.Tag, tag));

        internal virtual View FindViewTraversal(Func<View, bool> match) => match(this) ? this : null;

        /// <summary>A tap: raises Click, as Android's performClick does.</summary>
        public virtual bool PerformClick()
        {
            // As on Android, this returns false when no Click handler is set. This stub does not
            // play a click sound or send accessibility events.
            if (Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            // With a Touch handler set, this stub returns the handler's Handled and never calls
            // OnTouchEvent, and it also calls the handler on a disabled view. Android skips the
            // listener on a disabled view and falls back to onTouchEvent when the listener returns
            // false.
            return Touch != null ? args.Handled : OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// This stub always takes focus and returns true. Android returns false for a view that is
        /// not focusable or not visible.
        /// </summary>
        public bool RequestFocus()
        {
            if (IsFocused)
                return true;
            var root = this;
            while (root.Parent is View parent)
                root = parent;
            root.FindViewTraversal(v => v.IsFocused)?.ClearFocus();
            IsFocused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (!IsFocused)
                return;
            IsFocused = false;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public bool Post(Action action)
        {
            MainThread.Post(action);
            return true;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        /// <summary>
        /// This stub clears the background and ignores resid. Android loads the drawable for resid.
        /// </summary>
        public void SetBackgroundResource(int resid) => Background = null;
        public void Invalidate() { }
        public void ForceLayout() { }
        public int[] GetDrawableState() => Array.Empty<int>();
        public void RequestLayout() { }
        /// <summary>
        /// Measure, RequestLayout, ForceLayout and Invalidate do nothing in this stub, so no size
        /// or layout is ever computed. On Android they run or schedule the measure, layout and draw
        /// passes.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
        /// <summary>
        /// This stub builds a new animator on every call. Android hands back the same animator for
        /// a view each time.
        /// </summary>
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void SaveHierarchyState(SparseArray container) { }
        public void RestoreHierarchyState(SparseArray container) { }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

        internal void Attach(Context context) => Context ??= context;

        public class LongClickEventArgs : EventArgs
        {
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public static class MeasureSpec
        {
            /// <summary>
            /// A spec here is just the size, and GetMode always gives Unspecified. Android packs
            /// the mode into the top two bits of the int, so MakeMeasureSpec(100, Exactly) and
            /// GetMode differ from Android.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size;
            public static int GetSize(int measureSpec) => measureSpec;
            public static MeasureSpecMode GetMode(int measureSpec) => MeasureSpecMode.Unspecified;
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    /// <summary>A view holding child views in order; FindViewById searches them depth first.</summary>
    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        internal int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            child.Attach(Context);
            // An index past the end appends the child in this stub. Android throws
            // IndexOutOfBoundsException for an index greater than the child count.
            if (index < 0 || index > children.Count)
                children.Add(child);
            else
                children.Insert(index, child);
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children)
                child.Parent = null;
            children.Clear();
        }

        internal override View FindViewTraversal(Func<View, bool> match)
        {
            if (match(this))
                return this;
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    /// <summary>Animations end at once: the values are set now; start and end follow on the UI thread.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        Android.Animation.Animator.IAnimatorListener listener;
        bool cancelled;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
            MainThread.Post(Finish);
        }

        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        /// <summary>
        /// The duration is ignored, because the stub posts the end of every animation to the UI
        /// thread at once.
        /// </summary>
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) { this.listener = listener; return this; }
        public void Cancel() => cancelled = true;

        void Finish()
        {
            if (cancelled)
                return;
            // The listener gets null for the animator in this stub. Android passes the animator
            // itself.
            listener?.OnAnimationStart(null);
            listener?.OnAnimationEnd(null);
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        AllowLockWhileScreenOn = 0x00000001,
        KeepScreenOn = 0x00000080,
        LayoutNoLimits = 0x00000200,
        Fullscreen = 0x00000400,
        ShowWhenLocked = 0x00080000,
        DismissKeyguard = 0x00400000,
        TurnScreenOn = 0x00200000,
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16,
    }

    /// <summary>An activity's or dialog's window: DecorView holds the content view (id android.R.id.content).</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context) : this(context, new FrameLayout(context)) { }

        internal Window(Context context, FrameLayout content)
        {
            Context = context;
            Content = content;
            Content.Id = Android.Resource.Id.Content;
            DecorView = new FrameLayout(context);
            DecorView.AddView(Content);
        }

        public Context Context { get; }
        public FrameLayout DecorView { get; }
        internal FrameLayout Content { get; }
        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        /// <summary>
        /// The mode is ignored in this stub.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float x;
        readonly float y;

        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }

        public MotionEventActions Action { get; }
        public float GetX() => x;
        public float GetY() => y;
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class Surface : Java.Lang.Object
    {
    }

    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Context context, IOnGestureListener listener) { }

        /// <summary>
        /// This stub always returns false and never calls the listener. Android detects taps,
        /// double taps and flings and reports them to the listener.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnGestureListener : IJavaObject
        {
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
        }
    }

    public interface IMenu : IJavaObject
    {
        bool HasVisibleItems { get; }
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        View ActionView { get; }
        Drawable Icon { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener);
        bool ExpandActionView();
    }

    public interface IMenuItemOnActionExpandListener : IJavaObject
    {
        bool OnMenuItemActionExpand(IMenuItem item);
        bool OnMenuItemActionCollapse(IMenuItem item);
    }

    /// <summary>An options, toolbar or popup menu: its items in order; picking one calls its owner.</summary>
    sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();
        internal readonly Func<IMenuItem, bool> select;

        public Menu(Func<IMenuItem, bool> select) { this.select = select; }

        public bool HasVisibleItems => items.Any(i => i.IsVisible);
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public void Clear() => items.Clear();

        /// <summary>
        /// groupId and order are ignored, so items keep the order they were added in. Android sorts
        /// items by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title) => Add(new MenuItem(this, itemId, title, null));

        internal IMenuItem Add(MenuItem item)
        {
            items.Add(item);
            return item;
        }
    }

    sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;
        IMenuItemOnActionExpandListener expandListener;

        public MenuItem(Menu menu, int id, string title, View actionView) { this.menu = menu; ItemId = id; TitleFormatted = title; ActionView = actionView; }

        public int ItemId { get; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public View ActionView { get; }
        /// <summary>
        /// Every item gives a new empty Drawable in this stub. Android gives null for an item with
        /// no icon.
        /// </summary>
        public Drawable Icon { get; } = new Drawable();

        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener) { expandListener = listener; return this; }
        public bool ExpandActionView() => expandListener?.OnMenuItemActionExpand(this) ?? true;

        /// <summary>A pick of this item: an item with an action view (a search field) expands, others go to the menu's owner.</summary>
        internal bool Select() => ActionView != null ? ActionView.PerformClick() || ExpandActionView() : menu?.select?.Invoke(this) ?? false;
    }

    /// <summary>Reads Resources/menu XML: each &lt;item&gt; with its id, title, visibility and action view class or layout.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = AppResources.LoadXml(menuRes);
            // A missing menu resource is skipped silently in this stub. Android throws
            // Resources.NotFoundException.
            if (xml == null)
                return;
            foreach (var item in xml.Descendants("item"))
            {
                var actionClass = LayoutInflater.Attr(item, "actionViewClass");
                var actionLayout = LayoutInflater.Attr(item, "actionLayout");
                var actionView = actionClass != null ? (View)ViewTypes.Find(actionClass).GetConstructor(new[] { typeof(Context) }).Invoke(new object[] { context })
                    : actionLayout != null ? LayoutInflater.From(context).Inflate(AppResources.IdOf(actionLayout), null) : null;
                var menuItem = ((Menu)menu).Add(new MenuItem((Menu)menu, AppResources.IdOf(LayoutInflater.Attr(item, "id")), AppResources.Text(context, LayoutInflater.Attr(item, "title")), actionView));
                if (LayoutInflater.Attr(item, "visible") == "false")
                    menuItem.SetVisible(false);
            }
        }
    }

    /// <summary>
    /// Builds views from the app's layout XML. A tag names a view class: a plain name is looked up
    /// in Android.Widget, Android.Views and Android.Webkit, a dotted name is matched to a .NET type
    /// (ignoring case), to a [Register] Java name, or else by its class name alone. android:id "@+id/name" becomes Resource.Id.name;
    /// tag, background, src, text, visibility, enabled and checked are applied; &lt;include&gt; and &lt;merge&gt; are followed.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";

        LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = AppResources.LoadXml(resource) ?? throw new InflateException("No layout XML for resource 0x" + resource.ToString("x8") + " (" + AppResources.NameOf(resource) + ")");
            var element = xml.Root;
            if (element.Name.LocalName == "merge")
            {
                // A merge root is added to root whatever attachToRoot is. With a null root this
                // stub fails with a NullReferenceException. Android throws InflateException unless
                // root is set and attachToRoot is true.
                AddChildren(root, element);
                return root;
            }
            var view = Create(element);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        internal static string Attr(XElement element, string name) =>
            (string)element.Attribute(XName.Get(name, AndroidNs)) ?? (string)element.Attribute(name) ??
            (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != AndroidNs)?.Value;

        View Create(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var included = Inflate(AppResources.IdOf((string)element.Attribute("layout")), null, false);
                var includeId = Attr(element, "id");
                if (includeId != null)
                    included.Id = AppResources.IdOf(includeId);
                return included;
            }
            var type = ViewTypes.Find(element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName);
            var view = Instantiate(type, element);
            Apply(view, element);
            if (view is ViewGroup group)
                AddChildren(group, element);
            return view;
        }

        void AddChildren(ViewGroup parent, XElement element)
        {
            foreach (var child in element.Elements())
            {
                // requestFocus and fragment tags are skipped. Android gives the focus or creates
                // the fragment.
                if (child.Name.LocalName == "requestFocus" || child.Name.LocalName == "fragment")
                    continue;
                parent.AddView(Create(child));
            }
        }

        View Instantiate(Type type, XElement element)
        {
            var attrs = new AttributeSet(element);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null)
                return (View)Invoke(() => withAttrs.Invoke(new object[] { Context, attrs }));
            var plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InflateException("View class " + type.FullName + " has no (Context) or (Context, IAttributeSet) constructor");
            return (View)Invoke(() => plain.Invoke(new object[] { Context }));
        }

        static object Invoke(Func<object> create)
        {
            try
            {
                return create();
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        void Apply(View view, XElement element)
        {
            var id = Attr(element, "id");
            if (id != null)
                view.Id = AppResources.IdOf(id);
            if (Attr(element, "layout_width") != null || Attr(element, "layout_height") != null)
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(Size(Attr(element, "layout_width")), Size(Attr(element, "layout_height")));
            var visibility = Attr(element, "visibility");
            if (visibility != null)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (Attr(element, "enabled") == "false")
                view.Enabled = false;
            var tag = Attr(element, "tag");
            if (tag != null)
                view.Tag = new Java.Lang.String(AppResources.Text(Context, tag));
            var background = Attr(element, "background");
            if (background != null)
                view.Background = AppResources.Drawable(background);
            var src = Attr(element, "src") ?? Attr(element, "srcCompat");
            if (src != null && view is ImageView image)
                image.SetImageDrawable(AppResources.Drawable(src));
            if (view is TextView textView)
            {
                var text = Attr(element, "text");
                if (text != null)
                    textView.Text = AppResources.Text(Context, text);
            }
            if (view is CompoundButton compound && Attr(element, "checked") == "true")
                compound.Checked = true;
        }

        /// <summary>A layout_width/height: match_parent -1, wrap_content -2, else its size in pixels (density 1).</summary>
        static int Size(string value) =>
            value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
            : value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
            : value.StartsWith("@", StringComparison.Ordinal) ? (int)AppResources.Dimension(AppResources.IdOf(value))
            : int.TryParse(new string(value.TakeWhile(char.IsDigit).ToArray()), out var size) ? size : 0;
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }

    /// <summary>Finds the view class a layout tag names, in the app and the assemblies it uses.</summary>
    static class ViewTypes
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        internal static Type Find(string tag)
        {
            lock (cache)
            {
                if (cache.TryGetValue(tag, out var known))
                    return known;
                var views = AppResources.Assemblies().SelectMany(Types).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList();
                var type = tag.Contains('.')
                    ? views.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(t => ((RegisterAttribute)Attribute.GetCustomAttribute(t, typeof(RegisterAttribute), false))?.Name?.Replace('/', '.') == tag)
                        ?? views.FirstOrDefault(t => t.Name == tag.Substring(tag.LastIndexOf('.') + 1))
                    : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => views.FirstOrDefault(t => t.FullName == ns + tag)).FirstOrDefault(t => t != null);
                return cache[tag] = type ?? throw new InflateException("No view class for layout tag <" + tag + ">");
            }
        }

        static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
