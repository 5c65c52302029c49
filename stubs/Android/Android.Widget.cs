// Stand-in for Android.Widget: text views keep their text and raise TextChanged when it is set
// (which is how the host types); compound buttons keep their checked state and raise
// CheckedChange; list views and spinners make one child view per adapter item, so the host can
// read and tap them; Toast shows its text to the host. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Layout = Android.Text.Layout;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        /// <summary>Setting the text raises TextChanged and AfterTextChanged, as typing does.</summary>
        public virtual string Text
        {
            get => text;
            set
            {
                var before = text;
                var after = value ?? "";
                text = after;
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(after), 0, before.Length, after.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(after)));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(Text);
            set => Text = value?.ToString();
        }
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; }
        public int CurrentTextColor { get; private set; }
        public Typeface Typeface { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public Paint Paint { get; } = new Paint();
        public Layout Layout => null;
        public int MinWidth { get; private set; }
        public int CompoundPaddingLeft => 0;
        public int ExtendedPaddingTop => 0;
        public ColorStateList CompoundDrawableTintList { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        /// <summary>
        /// A null list gives color 0 in this stub. Android throws NullPointerException.
        /// </summary>
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors?.DefaultColor ?? 0;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        /// <summary>
        /// SetMaxLines and SetAllCaps do nothing in this stub.
        /// </summary>
        public void SetMaxLines(int maxLines) { }
        public void SetMinWidth(int minPixels) => MinWidth = minPixels;
        public void SetAllCaps(bool allCaps) { }
        public void SetOnEditorActionListener(IOnEditorActionListener listener) => EditorAction += (s, e) => e.Handled = listener.OnEditorAction(this, e.ActionId, e.Event);
        public void SetRawInputType(InputTypes type) => InputType = type;

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A two-state button: a tap toggles Checked; a change raises CheckedChange.</summary>
    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            // This stub always returns true. Android returns whether a click listener handled the
            // tap.
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        /// <summary>A tap checks a radio button; it does not uncheck it.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        /// <summary>
        /// This stub ignores resId and sets an empty Drawable. Android loads the resource.
        /// </summary>
        public void SetImageResource(int resId) => Drawable = new Drawable();
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
        public ColorStateList ImageTintList { get; set; }
        /// <summary>
        /// The filter is ignored in this stub.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable IndeterminateDrawable { get; set; }
        public Drawable ProgressDrawable { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetDividerDrawable(Drawable divider) { }

        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// The weight is ignored in this stub.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Vertical = 1,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// AddRule and RemoveRule do nothing, because this stub has no relative positioning.
            /// </summary>
            public void AddRule(LayoutRules verb, int subject) { }
            public void RemoveRule(LayoutRules verb) { }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public enum FocusSearchDirection
    {
        Up = 33,
        Down = 130,
    }

    public enum ToastLength
    {
        Long = 1,
    }

    /// <summary>Shows its text to the host (AndroidHost.Messages).</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored in this stub.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public void Show() => AndroidHost.ShowMessage(text);
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISectionIndexer : IJavaObject
    {
        int GetPositionForSection(int sectionIndex);
        int GetSectionForPosition(int position);
        Java.Lang.Object[] GetSections();
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        protected BaseAdapter() { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool IsEnabled(int position) => true;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Shows each item's ToString in a TextView (the layout's first TextView when it has a layout).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly int resource;
        internal readonly List<object> items;

        public ArrayAdapter(Context context, int resource, System.Collections.IEnumerable objects)
        {
            Context = context;
            this.resource = resource;
            items = objects.Cast<object>().ToList();
        }

        public Context Context { get; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // This stub uses the first TextView found anywhere in the row. Android's ArrayAdapter
            // needs the row itself to be a TextView when no field id is given, and throws
            // otherwise.
            var view = convertView ?? (AppResources.LoadXml(resource) != null ? LayoutInflater.From(Context).Inflate(resource, parent, false) : new TextView(Context));
            var text = FirstTextView(view);
            if (text != null)
                text.Text = items[position]?.ToString();
            return view;
        }

        static TextView FirstTextView(View view)
        {
            if (view is TextView text)
                return text;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    if (FirstTextView(group.GetChildAt(i)) is TextView found)
                        return found;
            return null;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource, new List<T>()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }

        public new T GetItem(int position) => (T)items[position];
        public int GetPosition(T item) => items.IndexOf(item);
    }

    /// <summary>A view showing an adapter's items: one child view per item, rebuilt when the data changes.</summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        internal abstract IAdapter RawAdapter { get; }

        public int Count => RawAdapter?.Count ?? 0;
        public int SelectedItemPosition { get; private set; } = -1;

        /// <summary>A tap on an item: raises ItemClick.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, position));
        }

        internal readonly List<View> headers = new List<View>();
        internal readonly List<View> footers = new List<View>();

        /// <summary>Makes one child view per item, between the header and footer views.</summary>
        internal void Bind()
        {
            RemoveAllViews();
            var adapter = RawAdapter;
            // A view is made for every item at once, and convertView is always null. Android
            // creates rows only for the visible items and recycles them.
            var items = Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.GetView(i, null, this));
            foreach (var view in headers.Concat(items.ToList()).Concat(footers))
            {
                if (view.Parent is ViewGroup parent)
                    parent.RemoveView(view);
                base.AddView(view, -1);
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                    old.Changed -= Bind;
                adapter = value;
                if (adapter is BaseAdapter added)
                    added.Changed += Bind;
                Bind();
            }
        }

        internal override IAdapter RawAdapter => adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ChoiceMode ChoiceMode { get; set; }
        /// <summary>
        /// This stub does not scroll.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        /// <summary>The host's swipe to the end: with nothing measured, every row is in view.</summary>
        internal void ScrollToEnd() => Scroll?.Invoke(this, new ScrollEventArgs(this, 0, ChildCount, ChildCount));

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public enum ScrollState
    {
        Idle = 0,
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
    }

    /// <summary>A list: header views, then one child per adapter item, then footer views.</summary>
    public class ListView : AbsListView
    {
        readonly HashSet<int> checkedItems = new HashSet<int>();

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool FastScrollEnabled { get; set; }

        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) { headers.Add(v); Bind(); }
        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) { footers.Add(v); Bind(); }
        public bool RemoveFooterView(View v) { var removed = footers.Remove(v); Bind(); return removed; }

        public void ClearChoices() => checkedItems.Clear();

        public void SetItemChecked(int position, bool value)
        {
            // This stub records checks in every mode. Android ignores SetItemChecked when
            // ChoiceMode is None.
            if (ChoiceMode == ChoiceMode.Single)
                checkedItems.Clear();
            if (value)
                checkedItems.Add(position);
            else
                checkedItems.Remove(position);
        }
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>A tap on an item of the opened spinner selects it.</summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            SetSelection(position);
            return true;
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            if (child is RadioButton button)
                button.CheckedChange += (s, e) => { if (e.IsChecked) Check(button.Id); };
        }

        /// <summary>Checks the button with this id and unchecks the others.</summary>
        public void Check(int id)
        {
            if (CheckedRadioButtonId == id)
                return;
            CheckedRadioButtonId = id;
            for (var i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton button && button.Id != id)
                    button.Checked = false;
            if (FindViewById(id) is RadioButton chosen)
                chosen.Checked = true;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(RadioGroup group, int checkedId) { Group = group; CheckedId = checkedId; }
            public RadioGroup Group { get; }
            public int CheckedId { get; }
        }
    }
}
