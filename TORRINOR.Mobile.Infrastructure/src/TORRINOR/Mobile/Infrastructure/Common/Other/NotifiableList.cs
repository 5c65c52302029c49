/*
 * Wraps ObservableCollection so that bulk edits change the inner Items list directly, which raises
 * no per-item events, and then announce the whole batch once through OnReset with Count, indexer
 * and Reset notifications. Reset, AddRange and RemoveRange all end in that single notification,
 * even for empty input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace TORRINOR.Mobile.Infrastructure.Common.Other
{
    /// <summary>
    /// Observable list whose bulk changes raise a single Reset notification.
    /// </summary>
    public class NotifiableList<T> : ObservableCollection<T>
    {
        public NotifiableList()
        {
        }

        public NotifiableList(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>
        /// Replaces the whole content with the given items.
        /// </summary>
        public void Reset(IEnumerable<T> items)
        {
            // Clearing Items rather than the collection avoids a separate Reset event, so
            // replacing the content raises one notification, not two.
            Items.Clear();
            AddItems(items);
        }

        public void AddRange(IEnumerable<T> items)
        {
            AddItems(items);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Removes only the first equal item; an item that is not present is skipped.
                Items.Remove(item);
            }
            OnReset();
        }

        private void AddItems(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            // "Item[]" is the indexer name that bindings watch to re-read elements.
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
