// Stand-in for Android.Support.V7.Widget (AppCompat widgets, RecyclerView, CardView): the AppCompat
// views behave as the plain widgets they extend; RecyclerView makes one child per adapter item
// (view holder made and bound) and rebinds when notified; Toolbar holds its menu and a navigation
// button; SearchView raises its query events; PopupMenu shows its menu to the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatEditText : EditText, Android.Support.V4.View.ITintableBackgroundView
    {
        /// <summary>
        /// The tint list is only stored here and never applied, as in the other AppCompat views of
        /// this stub; AppCompat tints the background with it.
        /// </summary>
        public ColorStateList SupportBackgroundTintList { get; set; }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatButton : Button, Android.Support.V4.View.ITintableBackgroundView
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ColorStateList SupportBackgroundTintList { get; set; }
    }

    public class AppCompatCheckBox : CheckBox, Android.Support.V4.Widget.ITintableCompoundButton
    {
        public ColorStateList SupportButtonTintList { get; set; }

        public AppCompatCheckBox(Context context) : base(context) { }
    }

    public class AppCompatImageView : ImageView, Android.Support.V4.View.ITintableBackgroundView
    {
        public ColorStateList SupportBackgroundTintList { get; set; }
        public ColorStateList SupportImageTintList { get; set; }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        /// <summary>
        /// The mode is ignored, unlike AppCompat, which shows the choices as a dialog or a dropdown
        /// according to it.
        /// </summary>
        public AppCompatSpinner(Context context, int mode) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayoutCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ColorStateList CardBackgroundColor { get; set; }
    }

    /// <summary>A bar with a navigation button (raising NavigationClick) and its own menu (of action views).</summary>
    public class Toolbar : ViewGroup
    {
        readonly ImageButton navigation;
        EventHandler navigationClick;
        Drawable navigationIcon;

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Menu = new Menu(item => false);
            navigation = new ImageButton(context) { Visibility = ViewStates.Gone };
            navigation.Click += (s, e) => navigationClick?.Invoke(this, EventArgs.Empty);
            AddView(navigation);
        }

        public IMenu Menu { get; }

        public Drawable NavigationIcon
        {
            get => navigationIcon;
            set
            {
                navigationIcon = value;
                ShowNavigation();
            }
        }

        public event EventHandler NavigationClick
        {
            add { navigationClick += value; ShowNavigation(); }
            remove { navigationClick -= value; ShowNavigation(); }
        }

        void ShowNavigation() => navigation.Visibility = navigationIcon != null || navigationClick != null ? ViewStates.Visible : ViewStates.Gone;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
    }

    /// <summary>A search field: SetQuery is the host's typing (raises QueryTextChange, and QueryTextSubmit when submitted).</summary>
    public class SearchView : LinearLayoutCompat
    {
        public SearchView(Context context) : base(context) { }

        public string Query { get; private set; } = "";

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            // Submit is raised even for an empty or blank query, while Android's SearchView
            // submits only a query with non-blank text.
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
        }

        /// <summary>
        /// No QueryTextChange is raised here; Android clears the text through its field, so its
        /// listener hears the empty query.
        /// </summary>
        public void OnActionViewCollapsed() => Query = "";

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    /// <summary>A menu shown by a view; while it shows, the host finds it as AndroidHost.Popup.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        IOnMenuItemClickListener listener;

        /// <summary>
        /// The anchor is ignored; Android places the popup against it.
        /// </summary>
        public PopupMenu(Context context, View anchor)
        {
            Menu = new Menu(item =>
            {
                Dismiss();
                return listener?.OnMenuItemClick(item) ?? false;
            });
        }

        public IMenu Menu { get; }

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => this.listener = listener;
        public void Show() => AndroidHost.ShowPopup(this);
        public void Dismiss() => AndroidHost.HidePopup(this);

        public interface IOnMenuItemClickListener : IJavaObject
        {
            bool OnMenuItemClick(IMenuItem item);
        }
    }

    /// <summary>A list of adapter items: each item's view holder is made, bound and added as a child view.</summary>
    public class RecyclerView : ViewGroup
    {
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        Adapter adapter;
        LayoutManager layout;
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
                this.adapter.Changed -= Bind;
            this.adapter = adapter;
            if (adapter != null)
                adapter.Changed += Bind;
            Bind();
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            this.layout = layout;
            if (layout != null)
                layout.recycler = this;
        }

        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);
        public void ClearOnScrollListeners() => scrollListeners.Clear();

        public int GetChildAdapterPosition(View child) => holders.FindIndex(h => h.ItemView == child);

        /// <summary>The host's swipe to the end: with nothing measured, every item is in view; each scroll listener hears a scroll down.</summary>
        internal void ScrollToEnd() => scrollListeners.ToList().ForEach(listener => listener.OnScrolled(this, 0, 1));

        void Bind()
        {
            RemoveAllViews();
            holders.Clear();
            if (adapter == null)
                return;
            // Every item gets its own holder up front and none is recycled, unlike Android, which
            // creates holders only for items in view and reuses them.
            for (var i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                if (holder == null)
                    continue;
                holder.AdapterPosition = i;
                adapter.OnBindViewHolder(holder, i);
                if (holder.ItemView.Parent is ViewGroup parent)
                    parent.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
                holders.Add(holder);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;

            protected Adapter() { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView recycler;
            public int ItemCount => recycler?.adapter?.ItemCount ?? 0;
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public interface IOnItemTouchListener : IJavaObject
        {
        }
    }

    /// <summary>Every item counts as on screen.</summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }

        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? -1 : 0;
    }
}
