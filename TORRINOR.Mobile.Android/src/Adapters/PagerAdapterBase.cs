/*
 * Keeps a plain ordered list of fragments for a FragmentPagerAdapter, growing only through AddPage
 * and giving the pages no titles.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Java.Lang;
using System;
using System.Collections.Generic;
namespace TORRINOR.Mobile.Android.Adapters
{
    public class PagerAdapterBase : FragmentPagerAdapter
    {
        public override int Count
        {
            get { return _pages.Count; }
        }
        protected List<Fragment> _pages = new List<Fragment>();
        public PagerAdapterBase(FragmentManager manager) : base(manager) { }
        public PagerAdapterBase(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public int AddPage(Fragment page)
        {
            // The index the page will occupy: 0 for the first page, 1 for the second, and so on.
            var result = _pages.Count;
            _pages.Add(page);
            base.NotifyDataSetChanged();
            return result;
        }

        public override Fragment GetItem(int position)
        {
            return _pages[position];
        }
        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }
        public int IndexOf(Fragment page)
        {
            // Returns -1 when the fragment was never added.
            return _pages.IndexOf(page);
        }
    }
}
