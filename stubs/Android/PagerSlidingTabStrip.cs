// Stand-in for com.refractored's PagerSlidingTabStrip: a strip of tab views for a ViewPager's
// pages (the adapter's custom tab views, or its page titles); tapping a tab turns the pager to it.
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.refractored
{
    public interface ICustomTabProvider : IJavaObject
    {
        View GetCustomTabView(ViewGroup parent, int position);
    }

    public class PagerSlidingTabStrip : HorizontalScrollView
    {
        readonly LinearLayout strip;

        public PagerSlidingTabStrip(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = new LinearLayout(context);
            AddView(strip);
        }

        public bool FillViewport { get; set; }
        public int IndicatorHeight { get; set; }

        public void SetViewPager(ViewPager pager)
        {
            strip.RemoveAllViews();
            var adapter = pager.Adapter;
            for (var i = 0; i < (adapter?.Count ?? 0); i++)
            {
                var position = i;
                var tab = adapter is ICustomTabProvider provider ? provider.GetCustomTabView(strip, i) : new TextView(Context) { Text = adapter.GetPageTitle(i) };
                tab.Click += (s, e) => pager.CurrentItem = position;
                if (tab.Parent is ViewGroup parent)
                    parent.RemoveView(tab);
                strip.AddView(tab);
            }
        }
    }
}
