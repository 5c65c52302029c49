/*
 * List fragment for choosing a service type. It uses the shared list-with-search layout with the
 * toolbar's back button hidden, and each row is a plain text item.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.UIController.Models.Common;
using Android.Support.V7.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
    public class ServiceTypeListFragment : BaseListFragment<ServiceTypeSelectionListItemModel>
	{
		protected override int LayoutId => Resource.Layout.FragmentListWithSearch;

		public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            global::Android.OS.Bundle savedInstanceState)
		{
			// The base inflates LayoutId, and the toolbar is then found in that view.
			var view = base.OnCreateView(inflater, container, savedInstanceState);

			// Hide back button
			var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
			toolbar.NavigationIcon = null;

			return view;
		}

		protected override BaseListAdapter<ServiceTypeSelectionListItemModel> GetListAdapter()
		{
			return new BaseListAdapter<ServiceTypeSelectionListItemModel>((item, convertView, parent, position) =>
			{
				if (convertView == null)
				{
					var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
					convertView = inflater.Inflate(Resource.Layout.CommonListItem, null);
				}

				var textView = (TextView)convertView;
				textView.Text = item.Text;
				// Marks the row whose item equals SelectedItem. BaseListFragment refreshes the
				// adapter when it updates the selection, so rows rebind and this flag follows the
				// current choice.
				textView.Selected = item.Equals(SelectedItem);
				return convertView;
			});
		}
	}
}
