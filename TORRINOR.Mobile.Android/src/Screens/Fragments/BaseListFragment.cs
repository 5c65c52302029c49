/*
 * Base for fragments that show a typed list with single-choice selection and an optional header
 * title. Subclasses supply the layout and the adapter. SetItems creates that adapter on first use
 * and gives it the items, while SetItemSelected and row clicks store SelectedItem and check its
 * row. When a view already exists, header text and selection are applied at once; otherwise
 * OnViewCreated applies them, so either can be set before the view is built.
 */
using System;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public abstract class BaseListFragment<T> : ListFragment
	{
		public event Action<T> ItemClick;

		protected abstract int LayoutId { get; }

		protected abstract BaseListAdapter<T> GetListAdapter();

		protected int HeaderTextId { get; private set; }

		protected TextView Header { get; private set; }

		public T SelectedItem { get; private set; }

		public bool IsDestroyed { get; private set; }

		/// <summary>
		/// Resolved through IoCHelper on every access; the fragment keeps no copy.
		/// </summary>
		public IModelManager Models { get { return IoCHelper.Resolve<IModelManager>(); } }

		public void Init(int headerTextId)
		{
			HeaderTextId = headerTextId;
			// Before the view exists only the id is stored, and OnViewCreated later applies it
			// through UpdateHeader.
			if (IsAdded && View != null)
			{
				UpdateHeader(View);
			}
		}

		public void SetItems(IList<T> items)
		{
			if (items == null) throw new ArgumentNullException("items");

			if (ListAdapter == null)
			{
				ListAdapter = GetListAdapter();
			}

			if (ListAdapter is BaseListAdapter<T>)
			{
				((BaseListAdapter<T>)ListAdapter).Items = items;
			}
		}

		public void SetItemSelected(T item)
		{
			SelectedItem = item;

			if (View != null)
			{
				UpdateSelection();
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			return inflater.Inflate(LayoutId, null);
		}

		public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			ListView.ChoiceMode = ChoiceMode.Single;

			UpdateHeader(view);
			UpdateSelection();
		}

		public override void OnDestroy()
		{
			IsDestroyed = true;
			base.OnDestroy();
		}

		void UpdateHeader(View view)
		{
			Header = view.FindViewById<TextView>(Resource.Id.tvHeaderTitle);
			// An id of zero or less leaves the header with whatever text the layout gives it.
			if (HeaderTextId > 0 && Header != null)
			{
				Header.Text = GetString(HeaderTextId);
			}
		}

		void UpdateSelection()
		{
			var listAdapter = ListAdapter as BaseListAdapter<T>;
			if (listAdapter == null)
			{
				return;
			}
			// If the selected item is not among the adapter's items, IndexOf gives -1 and the
			// currently checked row is left unchanged.
			if (SelectedItem == null)
			{
				ListView.ClearChoices();
				listAdapter.NotifyDataSetChanged();
			}
			else
			{
				var items = listAdapter.Items;
				var index = items != null ? items.IndexOf(SelectedItem) : -1;
				if (index >= 0 && index < items.Count)
				{
					ListView.SetItemChecked(index, true);
					listAdapter.NotifyDataSetChanged();
				}
			}
		}

		public override void OnListItemClick(ListView listView, View view, int position, long id)
		{
			base.OnListItemClick(listView, view, position, id);

			// Stays default(T) when the adapter is not a BaseListAdapter<T>, and ItemClick still
			// fires with that value.
			var item = default(T);

			var listAdapter = ListAdapter as BaseListAdapter<T>;
			if (listAdapter != null)
			{
				item = listAdapter.Items[position];
				SetItemSelected(item);
			}

			if (ItemClick != null)
			{
				ItemClick(item);
			}
		}
	}
}
