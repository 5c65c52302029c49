// Stand-in for Android.Support.Design (Material components): buttons, chips and text fields behave
// as the plain widgets they extend; TabLayout holds a strip of tab views (a tap selects the tab,
// raising TabSelected) and follows a ViewPager; Snackbar shows its text to the host; bottom sheets
// are dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextInputEditText : AppCompatEditText
    {
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A tab declared in layout XML; TabLayout turns it into a tab.</summary>
    public class TabItem : View
    {
        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only android:text is read, so a tab item's icon and custom layout are ignored; the
            // library also uses both.
            Text = AppResources.Text(context, attrs?.GetAttributeValue("http://schemas.android.com/apk/res/android", "text"));
        }

        internal string Text { get; }
    }

    /// <summary>A row of tabs: child 0 is the strip of tab views; tapping one selects its tab.</summary>
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        readonly LinearLayout strip;
        Tab selected;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = new LinearLayout(context);
            base.AddView(strip, -1);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public int SelectedTabPosition => selected?.Position ?? -1;

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
        internal Tab NewTab() => new Tab(this);

        internal void AddTab(Tab tab, bool? select = null)
        {
            tabs.Add(tab);
            strip.AddView(tab.view);
            if (select ?? selected == null)
                Select(tab);
        }

        internal void RemoveAllTabs()
        {
            tabs.Clear();
            strip.RemoveAllViews();
            selected = null;
        }

        public override void AddView(View child, int index)
        {
            if (child is TabItem item)
                AddTab(NewTab().SetText(item.Text));
            else
                base.AddView(child, index);
        }

        /// <summary>One tab per page of the pager, titled by the adapter (remade when its pages change); selecting a tab turns the pager.</summary>
        public void SetupWithViewPager(ViewPager viewPager)
        {
            void Populate()
            {
                RemoveAllTabs();
                var adapter = viewPager.Adapter;
                for (var i = 0; i < (adapter?.Count ?? 0); i++)
                    AddTab(NewTab().SetText(adapter.GetPageTitle(i)), false);
                GetTabAt(viewPager.CurrentItem)?.Select();
            }
            Populate();
            if (viewPager.Adapter != null)
                viewPager.Adapter.Changed += Populate;
            TabSelected += (s, e) => viewPager.CurrentItem = e.Tab.Position;
            viewPager.PageSelected += (s, e) => GetTabAt(e.Position)?.Select();
        }

        internal void Select(Tab tab)
        {
            if (selected == tab)
                return;
            selected = tab;
            foreach (var each in tabs)
                each.view.Selected = each == tab;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public sealed class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            internal readonly TextView view;

            internal Tab(TabLayout parent)
            {
                this.parent = parent;
                view = new TextView(parent.Context);
                view.Click += (s, e) => Select();
            }

            public int Position => parent.tabs.IndexOf(this);

            public Tab SetText(string text)
            {
                view.Text = text;
                return this;
            }

            public void Select() => parent.Select(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }

    public abstract class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;
    }

    /// <summary>
    /// Shows its text (and its action's label) to the host; an action is a button at the bottom of the screen (in
    /// android.R.id.content) that runs the handler and goes away, as does the snackbar that a newer one replaces.
    /// </summary>
    public class Snackbar : BaseTransientBottomBar
    {
        public new const int LengthIndefinite = -2;
        public new const int LengthShort = -1;
        public new const int LengthLong = 0;

        static Snackbar shown;
        readonly string text;
        Android.Widget.Button action;

        Snackbar(View view, string text) { View = view; this.text = text; }

        public View View { get; }

        /// <summary>
        /// The duration is ignored, so nothing hides the snackbar after a time; the library hides
        /// short and long snackbars on its own.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            action = new Android.Widget.Button(View.Context) { Text = text };
            action.Click += (s, e) =>
            {
                clickHandler(action);
                Dismiss();
            };
            return this;
        }

        public void Show()
        {
            AndroidHost.ShowMessage(action == null ? text : text + " [" + action.Text + "]");
            shown?.Dismiss();
            shown = this;
            if (action != null)
                Content(View)?.AddView(action);
        }

        void Dismiss() => (action?.Parent as ViewGroup)?.RemoveView(action);

        static ViewGroup Content(View view) => view.Id == Android.Resource.Id.Content || !(view.Parent is View parent) ? view as ViewGroup : Content(parent);
    }

    public class BottomSheetDialog : AppCompatDialog
    {
        public BottomSheetDialog(Context context, int theme) : base(context, theme) { }
    }

    public class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        public BottomSheetDialogFragment() { }
        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }

    public class BottomSheetBehavior : Java.Lang.Object
    {
        public int PeekHeight { get; set; }

        /// <summary>
        /// Returns a new behavior that is unconnected to the view, whatever view is given; the
        /// library returns the behavior from the view's CoordinatorLayout parameters and throws if
        /// it has none.
        /// </summary>
        public static BottomSheetBehavior From(View view) => new BottomSheetBehavior();
    }
}

namespace Android.Support.Design.Button
{
    public class MaterialButton : AppCompatButton
    {
        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.Design.Chip
{
    public class Chip : CheckBox
    {
        public Chip(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
