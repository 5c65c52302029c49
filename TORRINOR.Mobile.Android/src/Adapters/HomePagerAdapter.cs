/*
 * Extends a titled pager adapter with custom tab views that carry a title and a hidden counter
 * badge, plus enabling, disabling and selection styling. Each tab view is inflated lazily in
 * GetCustomTabView and cached in a list kept index-aligned with the pages by the overridden add,
 * insert and remove methods. SetCounter, DisableTab, EnableTab and OnPageSelected then work on
 * those cached views.
 */
using System;
using com.refractored;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Android.Adapters
{
    public class HomePagerAdapter : TitledStatePagerAdapter, ICustomTabProvider, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// One slot per page, null until that tab's view is inflated.
        /// </summary>
        private List<View> _tabViews = new List<View>();
        public HomePagerAdapter(FragmentManager manager) : base (manager) { }
        public HomePagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
        public override int AddPage(string tab, Fragment page)
        {
            // The null placeholder keeps this list the same length and order as the pages.
            _tabViews.Add(null);
            return base.AddPage(tab, page);
        }
        public override void RemovePage(int index)
        {
            _tabViews.RemoveAt(index);
            base.RemovePage(index);
        }
        public override void InsertPage(string tab, Fragment page, int index)
        {
            _tabViews.Insert(index, null);
            base.InsertPage(tab, page, index);
        }
        public View GetCustomTabView(ViewGroup parent, int position)
        {
            var tabView = _tabViews[position];
            if (tabView != null)
            {
                return tabView;
            }
            var inflater = LayoutInflater.FromContext(parent.Context);
            tabView = inflater.Inflate(Resource.Layout.tab_content, parent, false);
            var title = tabView.FindViewById<TextView>(Resource.Id.tv_title);
            // _titles comes from the base class and is indexed by page position.
            title.Text = _titles[position];
            var counter = tabView.FindViewById<TextView>(Resource.Id.tv_counter);
            counter.Visibility = ViewStates.Gone;
            _tabViews[position] = tabView;
            return tabView;
        }
        public void SetCounter(int position, int value, int maxValue = 9)
        {
            // Expects the tab view to exist already; e.g. value 12 with maxValue 9 shows "9+", and
            // a value of 0 or less hides the badge.
            var counter = _tabViews[position].FindViewById<TextView>(Resource.Id.tv_counter);
            counter.Visibility = value <= 0 ? ViewStates.Gone : ViewStates.Visible;
            counter.Text = value > maxValue ? $"{maxValue}+" : value.ToString();
        }
        public void DisableTab(int index)
        {
            var tabView = _tabViews[index];
            if (tabView == null)
            {
                return;
            }
            var title = tabView.FindViewById<TextView>(Resource.Id.tv_title);
            title.Enabled = false;
            // Removing before adding keeps at most one subscription, so a single EnableTab undoes
            // any number of DisableTab calls.
            tabView.Touch -= EmptyTouchHandler;
            tabView.Touch += EmptyTouchHandler;
        }
        public void EnableTab(int index)
        {
            var tabView = _tabViews[index];
            if (tabView == null)
            {
                return;
            }
            var title = tabView.FindViewById<TextView>(Resource.Id.tv_title);
            title.Enabled = true;
            tabView.Touch -= EmptyTouchHandler;
        }
        /// <summary>
        /// Only OnPageSelected does work; the scroll callbacks are left empty.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
        }
        private void EmptyTouchHandler(object sender, View.TouchEventArgs e){ }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            for (int i = 0; i < _tabViews.Count; i++)
            {
                var tabView = _tabViews[i];
                // Reads every slot, so it expects all tab views to have been created before a page
                // is selected.
                var title = tabView.FindViewById<TextView>(Resource.Id.tv_title);
                title.Selected = i == position;
            }
        }
    }
}
