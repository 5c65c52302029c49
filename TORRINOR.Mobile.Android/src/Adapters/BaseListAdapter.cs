/*
 * Feeds an Android list from a typed list, drawing every row through a delegate supplied at
 * construction. Assigning Items unhooks the old change listener, stores the list, re-runs the
 * current filter and sort, then hooks the new list and refreshes the view. SetFilterAndSort keeps
 * only items with a non-negative weight, in ascending weight order, and both Count and GetView
 * read that filtered list.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Adapters
{
    public class BaseListAdapter<TItem> : BaseAdapter, IListAdapter
    {
        private readonly Func<TItem, global::Android.Views.View, ViewGroup, int, global::Android.Views.View> _getView;
        private IList<TItem> _items;
        /// <summary>
        /// What Items returns and rows show; it is the same object as _items when no weight
        /// function is set, otherwise a newly built List.
        /// </summary>
        private IList<TItem> _filtered;
        private Func<TItem, int> _getWeight;
        public IList<TItem> Items
        {
            get
            {
                return _filtered;
            }
            set
            {
                OnItemsChanging();
                _items = value;
                SetFilterAndSort(_getWeight);
                OnItemsChanged();
            }
        }

        public override int Count
        {
            get
            {
                return _filtered?.Count ?? 0;
            }
        }

        public BaseListAdapter(Func<TItem, global::Android.Views.View, ViewGroup, int, global::Android.Views.View> getView)
        {
            _getView = getView;
        }

        public void SetFilterAndSort(Func<TItem, int> getWeight)
        {
            _getWeight = getWeight;
            if (_getWeight == null)
            {
                _filtered = _items;
            }
            else
            {
                // A negative weight drops the item; e.g. weights A=3, B=-1, C=0 give [C, A]. A
                // list must already be assigned, since this runs over _items.
                var temp = _items.Select(it => (it, getWeight(it))).Where(p => p.Item2 >= 0).ToList();
                // List.Sort is not stable, so items of equal weight may not keep their original
                // order.
                temp.Sort((p1, p2) => p1.Item2.CompareTo(p2.Item2));
                _filtered = temp.Select(p => p.it).ToList();
            }
            NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
        {
            return _getView(_filtered[position], convertView, parent, position);
        }

        protected virtual void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
        protected virtual void OnItemsChanging()
        {
            if (Items is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged -= OnItemsCollectionChanged;
            }
        }
        protected virtual void OnItemsChanged()
        {
            // Items returns the filtered list, so a listener attaches only when that is the
            // assigned list itself, that is, with no weight function set.
            if (Items is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += OnItemsCollectionChanged;
            }
            NotifyDataSetChanged();
        }
    }
}
