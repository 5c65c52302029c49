// Stand-in for Android.Support.V4.View, .Content, .Widget and .Graphics.Drawable: ViewPager shows
// its adapter's pages (only the current one counts as shown), the compat helpers answer as a recent
// Android would, SwipeRefreshLayout raises Refresh when the host pulls it, DrawerLayout keeps its
// drawer open or closed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public interface ITintableBackgroundView : IJavaObject
    {
        ColorStateList SupportBackgroundTintList { get; set; }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;
        public const int PositionUnchanged = -1;

        internal event Action Changed;

        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);
        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Pages of an adapter, all made at once; the page at CurrentItem is the one shown.</summary>
    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;

        readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        PagerAdapter adapter;
        int current;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                    adapter.Changed -= Populate;
                adapter = value;
                if (adapter != null)
                    adapter.Changed += Populate;
                current = 0;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, true);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // An out-of-range item is ignored here, while Android's ViewPager clamps it to the
            // first or last page. The smoothScroll argument is also ignored, and no OnPageScrolled
            // or scroll-state callbacks are made.
            if (adapter == null || item < 0 || item >= adapter.Count || item == current)
                return;
            current = item;
            ShowCurrent();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var listener in listeners.ToArray())
                listener.OnPageSelected(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        /// <summary>(Re)makes the pages: pages whose position is now None are destroyed, new ones instantiated.</summary>
        void Populate()
        {
            for (var i = pages.Count - 1; i >= 0; i--)
            {
                if (adapter == null || i >= adapter.Count || adapter.GetItemPosition(pages[i]) == PagerAdapter.PositionNone)
                {
                    adapter?.DestroyItem(this, i, pages[i]);
                    pages.RemoveAt(i);
                }
            }
            pages.Clear();
            if (adapter == null)
                return;
            for (var i = 0; i < adapter.Count; i++)
                pages.Add(adapter.InstantiateItem(this, i));
            if (current >= adapter.Count)
                current = Math.Max(0, adapter.Count - 1);
            ShowCurrent();
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            ShowCurrent();
        }

        void ShowCurrent()
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                child.offscreen = adapter == null || current >= pages.Count || !adapter.IsViewFromObject(child, pages[current]);
            }
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public int State { get; }
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Color GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        /// <summary>
        /// Every permission is reported as granted, unlike Android, which answers Denied for a
        /// permission the app has not been given.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        /// <summary>
        /// The body is empty, so the tint is dropped, while Android applies the tint list to the
        /// drawable.
        /// </summary>
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) { }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Pull to refresh: Pull() is the host's pull; it sets Refreshing and raises Refresh.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;

        public void Pull()
        {
            if (!Enabled)
                return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface ITintableCompoundButton : IJavaObject
    {
        ColorStateList SupportButtonTintList { get; set; }
    }

    public class ContentLoadingProgressBar : ProgressBar
    {
        public ContentLoadingProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public static class GravityCompat
    {
        public const int Start = 8388611;
    }

    public class DrawerLayout : ViewGroup
    {
        bool open;
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        /// <summary>
        /// The gravity is ignored and no opened event is raised; Android opens the drawer at that
        /// edge.
        /// </summary>
        public void OpenDrawer(int gravity) => open = true;
        public void CloseDrawers() => CloseDrawer(GravityCompat.Start);
        /// <summary>
        /// The colour is ignored, unlike Android, which draws it over the content while a drawer is
        /// open.
        /// </summary>
        public void SetScrimColor(int color) { }

        public void CloseDrawer(int gravity)
        {
            if (!open)
                return;
            open = false;
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs());
        }

        public class DrawerClosedEventArgs : EventArgs
        {
        }
    }
}
