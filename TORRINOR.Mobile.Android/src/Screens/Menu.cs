/*
 * Keeps the side menu's entries and exposes only the visible ones through Items, an array rebuilt
 * lazily when a change has marked the cache dirty. Adding goes through a notifying list whose
 * CollectionChanged handler marks the cache dirty. Visibility and badge edits change item fields
 * in place, so they mark the cache dirty themselves. Every path raises Changed so the menu screen
 * can rebind.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.Other;

namespace TORRINOR.Mobile.Android.Screens
{
    public class MenuItem
    {
        public string Title;
        public int IconResId;
        public bool Selected;
        public string Badge;
        public Action Action;
        public bool Hidden;
    }

    public class Menu : Java.Lang.Object
    {
        public event Action<Menu> Changed;

        private NotifiableList<MenuItem> _items;
        private MenuItem[] _displayItems;
        private bool _isDirty;

        /// <summary>
        /// Hidden entries are filtered out only on the first read after a change, so repeated reads
        /// return the same array.
        /// </summary>
        public MenuItem[] Items => _isDirty ? GetUpdatedItems() : _displayItems;

        public Menu()
        {
            _items = new NotifiableList<MenuItem>();
            _items.CollectionChanged += OnChanged;
        }

        public void Add(MenuItem item)
        {
            _items.Add(item);
        }

        private MenuItem[] GetUpdatedItems()
        {
            _displayItems = _items.Where(it => !it.Hidden).ToArray();
            _isDirty = false;
            return _displayItems;
        }
        
        /// <summary>
        /// index counts all added items, hidden ones included, not positions in Items; an unchanged
        /// value returns without raising Changed.
        /// </summary>
        public void SetVisible(int index, bool visible)
        {
            var isHidden = _items[index].Hidden;
            var shouldBeHidden = !visible;
            if (isHidden == shouldBeHidden)
                return;

            _items[index].Hidden = shouldBeHidden;
            _isDirty = true;
            
            Changed?.Invoke(this);
        }

        public void SetBadge(int index, int badge)
        {
            // e.g. 0 gives null (no badge), 7 gives "7", 12 gives "9+".
            var newValue = badge < 10 ? (badge == 0 ? null : badge.ToString()) : "9+";
            if (_items[index].Badge == newValue)
                return;

            _items[index].Badge = newValue;
            _isDirty = true;
            
            Changed?.Invoke(this);
        }
        
        private void OnChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _isDirty = true;
            Changed?.Invoke(this);
        }
    }
}
