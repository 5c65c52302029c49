/*
 * Keeps an ordered list of fragments for a view pager and calls NotifyDataSetChanged after every
 * add, insert or remove. GetItemPosition returns PositionNone for every page, so the pager drops
 * and rebuilds its pages after each change. The titled subclasses keep a title list whose indexes
 * must match the page indexes.
 */
using Android.Support.V4.App;
using Android.Support.V4.View;
using System.Collections.Generic;
using Java.Lang;

namespace TORRINOR.Mobile.Android.Adapters
{
    public class StatePagerAdapterBase : FragmentStatePagerAdapter
    {
        /// <summary>
        /// A page's index in this list is its pager position.
        /// </summary>
        protected List<Fragment> _pages = new List<Fragment>();
        public StatePagerAdapterBase(FragmentManager manager) : base(manager)
        {
        }

        public StatePagerAdapterBase(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        /// <summary>
        /// Returns the new page's index, which is the count before adding; with two pages, the new
        /// one gets 2.
        /// </summary>
        public int AddPage(Fragment page)
        {
            var result = _pages.Count;
            _pages.Add(page);
            NotifyDataSetChanged();
            return result;
        }

        public virtual void RemovePage(int index)
        {
            _pages.RemoveAt(index);
            NotifyDataSetChanged();
        }

        public void InsertPage(Fragment page, int index)
        {
            _pages.Insert(index, page);
            NotifyDataSetChanged();
        }

        public override Fragment GetItem(int position)
        {
            return _pages[position];
        }

        public override int Count => _pages.Count;

        /// <summary>
        /// Reporting every page as gone makes removals and inserts show up at their new positions
        /// instead of leaving stale pages in place.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionNone;
        }

        /// <summary>
        /// No titles at this level; the titled subclasses override this.
        /// </summary>
        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        /// <summary>
        /// Returns -1 if the fragment is not in the list.
        /// </summary>
        public int IndexOf(Fragment page)
        {
            return _pages.IndexOf(page);
        }
    }

    public class TitledPagerAdapter : PagerAdapterBase
    {
        protected List<string> _titles = new List<string>();
        public TitledPagerAdapter(FragmentManager manager) : base(manager)
        {
        }

        public TitledPagerAdapter(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        /// <summary>
        /// The title is added before the page, so it already exists when AddPage notifies and the
        /// pager asks for titles.
        /// </summary>
        public virtual int AddPage(string tab, Fragment page)
        {
            _titles.Add(tab);
            return AddPage(page);
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(_titles[position]);
        }
    }

    public class TitledStatePagerAdapter : StatePagerAdapterBase
    {
        protected List<string> _titles = new List<string>();
        public TitledStatePagerAdapter(FragmentManager manager) : base(manager)
        {
        }

        public TitledStatePagerAdapter(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public virtual int AddPage(string tab, Fragment page)
        {
            _titles.Add(tab);
            return AddPage(page);
        }

        /// <summary>
        /// Removes the title first, so an out-of-range index throws before either list changes.
        /// </summary>
        public override void RemovePage(int index)
        {
            _titles.RemoveAt(index);
            base.RemovePage(index);
        }

        /// <summary>
        /// Inserts the title before the page, so both lists match when the pager is notified.
        /// </summary>
        public virtual void InsertPage(string tab, Fragment page, int index)
        {
            _titles.Insert(index, tab);
            InsertPage(page, index);
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(_titles[position]);
        }
    }
}
