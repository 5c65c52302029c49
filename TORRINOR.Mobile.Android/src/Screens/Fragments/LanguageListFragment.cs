/*
 * Lists languages to choose from, with fast scroll and a toolbar search box that filters the list
 * as the query changes. A few languages named in _missedFonts get a font from the assets, or the
 * English name in place of the item text. The search view's handlers are attached in OnViewCreated
 * and detached in OnDestroyView. Expanding the search hides the header, and collapsing it shows
 * the header again.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.UIController.Models.Common;
using TORRINOR.Mobile.UIController.Theming;
using TORRINOR.Mobile.Android.Helpers;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using SearchView = Android.Support.V7.Widget.SearchView;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public class LanguageListFragment : BaseListFragment<LanguageSelectionListItemModel>, IMenuItemOnActionExpandListener
	{
		/// <summary>
		/// Keyed by a language's English name. A file name loads that asset font. An empty string
		/// keeps the default font but shows the English name. A name missing from the table keeps
		/// the default font and the item's own text.
		/// </summary>
		static Dictionary<string, string> _missedFonts = new Dictionary<string, string>() {
			{ "Divehi", string.Empty },
			{ "Gujarati", "gujarati.ttf" },
			{ "Inuktitut (Syllabics)" , string.Empty },
			{ "Mongolian (Traditional Mongolian)", string.Empty },
			{ "Oriya", "gujarati.ttf" },
			{ "Punjabi", string.Empty },
			{ "Sinhala", string.Empty },
			{ "Syriac", string.Empty },
			{ "Tibetan", string.Empty },
			{ "Yi", string.Empty }
		};

		SearchView _searchView;

		protected override int LayoutId => Resource.Layout.FragmentListWithSearch;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			HasOptionsMenu = true;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			ListView.FastScrollEnabled = true;

			var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
			toolbar.SetBackgroundColor(Color.White);
			toolbar.NavigationIcon = null;
			if (!toolbar.Menu.HasVisibleItems)
			{
				toolbar.InflateMenu(Resource.Menu.only_search);
			}
			var menuItem = toolbar.Menu.FindItem(Resource.Id.menu_action_search);
			menuItem.SetOnActionExpandListener(this);
			// Mutate gives this icon its own drawable state, so the colour filter does not tint
			// other users of the same drawable.
			menuItem.Icon.Mutate();
			menuItem.Icon.SetColorFilter(
				ThemeHelper.Theme.GrayDark.ToAndroidColor(),
				PorterDuff.Mode.SrcAtop);

			// Taken only when null. OnDestroyView resets the field, so a recreated view picks up
			// its own search view.
			if (_searchView == null)
			{
				_searchView = (SearchView)menuItem.ActionView;
			}
			_searchView.QueryTextChange += SearchViewOnQueryTextChange;
			_searchView.QueryTextSubmit += SearchViewOnQueryTextSubmit;
		}

		public override void OnResume()
		{
			base.OnResume();
			// Reapplies the current query so the list filter matches the search box after the
			// fragment resumes.
			SetFilter(_searchView.Query);
		}

		public override void OnDestroyView()
		{
			if (_searchView != null)
			{
				_searchView.QueryTextChange -= SearchViewOnQueryTextChange;
				_searchView.QueryTextSubmit -= SearchViewOnQueryTextSubmit;
				_searchView = null;
			}

			base.OnDestroyView();
		}

		protected override BaseListAdapter<LanguageSelectionListItemModel> GetListAdapter()
		{
			return new LanguagesAdapter((item, convertView, parent, position) =>
			{
				if (convertView == null)
				{
					var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
					convertView = inflater.Inflate(Resource.Layout.CommonListItem, null);
				}
				var textView = (TextView)convertView;
				var customFont = GetFont(item.Language.EnglishName);
				// For Gujarati, GetFont gives gujarati.ttf, so the typeface is loaded from the
				// assets and item.Text is shown. For Tibetan it gives an empty string, so the
				// default typeface is kept and the English name is shown.
				var tf = String.IsNullOrEmpty(customFont) ? Typeface.Default : Typeface.CreateFromAsset(convertView.Context.Assets, customFont);

				textView.Text = customFont == string.Empty
					? item.Language.EnglishName
					: item.Text;
				if (textView.Typeface != tf)
				{
					textView.Typeface = tf;
				}

				return convertView;
			});
		}

		string GetFont(string language)
		{
			string customFont;
			if (!_missedFonts.TryGetValue(language, out customFont))
			{
				return null;
			}
			return customFont;
		}

		public override void OnListItemClick(ListView listView, View view, int position, long id)
		{
			base.OnListItemClick(listView, view, position, id);

			// After a pick, the search view is collapsed and gives up focus.
			_searchView.OnActionViewCollapsed();
			_searchView.ClearFocus();
		}

		void SearchViewOnQueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
		{
			_searchView.ClearFocus();
		}

		void SearchViewOnQueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
		{
			SetFilter(e.NewText);
		}

		void SetFilter(string constrain)
		{
			var listAdapter = ListAdapter as LanguagesAdapter;
			if (listAdapter == null)
			{
				return;
			}

			// A null or blank query removes the filter.
			if (string.IsNullOrWhiteSpace(constrain))
			{
				listAdapter.SetFilterAndSort(null);
				return;
			}

			// Matches on Language.Name, not on the displayed text. The function returns the match
			// position, ignoring case in the current culture, or -1 when the query does not occur.
			listAdapter.SetFilterAndSort(it => it.Language.Name.IndexOf(constrain, StringComparison.CurrentCultureIgnoreCase));
		}

		public bool OnMenuItemActionCollapse(IMenuItem item)
		{
			Header.Visibility = ViewStates.Visible;
			return true;
		}

		public bool OnMenuItemActionExpand(IMenuItem item)
		{
			// Invisible keeps the header's space while the search is expanded.
			Header.Visibility = ViewStates.Invisible;
			return true;
		}
	}
}
