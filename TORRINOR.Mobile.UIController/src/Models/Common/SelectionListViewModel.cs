/*
 * Backs a searchable selection screen. Items come from the supplied delegate, which is fetched at
 * most once, on the first Load or search, and cached in _items. Items is the bound list: Load
 * fills it, and each search refills it from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.Common
{
    public class SelectionListViewModel : ViewModelBase
    {
        private List<SelectionListItemModel> _items;

        /// <summary>
        /// Called lazily and never from the constructor, so the source can be built after
        /// construction.
        /// </summary>
        private readonly Func<IEnumerable<SelectionListItemModel>> _getItems;

        public string ScreenTitle { get; set; }
        public string ItemsTitle { get; private set; }

        public NotifiableList<SelectionListItemModel> Items { get; private set; }

        public SelectionListViewModel(string stringTitle, string itemsTitle, Func<IEnumerable<SelectionListItemModel>> getItems)
            : base(null)
        {
            ScreenTitle = stringTitle;
            ItemsTitle = itemsTitle;
            _getItems = getItems;

            Items = new NotifiableList<SelectionListItemModel>();
        }

        public override async Task Load()
        {
            await base.Load();

            GetItemsIfNeeded();
            // Skips the reset when there is no delegate and therefore no cache.
            if (_items != null)
            {
                Items.Reset(_items);
            }
        }


        public void UpdateSearchResult(string criteria)
        {
            GetItemsIfNeeded();

            if (!string.IsNullOrWhiteSpace(criteria))
                Items.Reset(_items.Where(x => x.Text.ToLower().Contains(criteria.ToLower())));
            else
            {
                Items.Reset(_items);
            }
        }

        private void GetItemsIfNeeded()
        {
            if (_items != null)
                return;

            if (_getItems == null)
                return;

            var items = _getItems();

            // A null result is cached as an empty list, so the delegate is not called again.
            _items = items == null
                ? new List<SelectionListItemModel>()
                : items.ToList();
        }
    }
}
