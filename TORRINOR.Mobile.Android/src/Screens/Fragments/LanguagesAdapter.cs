/*
 * Language list adapter that also acts as an ISectionIndexer for fast scroll, with one section for
 * each distinct first character of the item text. Whenever the items or their collection change,
 * the index is rebuilt before the base notifies the list.
 */
using System.Collections.Generic;
using Android.Widget;
using Java.Lang;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.UIController.Models.Common;
using String = Java.Lang.String;
using System.Collections.Specialized;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	internal class LanguagesAdapter : BaseListAdapter<LanguageSelectionListItemModel>, ISectionIndexer
	{
		Dictionary<string, int> _alphaIndex;
		string[] _sections;
		Object[] _sectionsObjects;

		public LanguagesAdapter(System.Func<LanguageSelectionListItemModel, global::Android.Views.View, global::Android.Views.ViewGroup, int, global::Android.Views.View> getView)
			: base(getView)
		{
		}

		public int GetPositionForSection(int sectionIndex)
		{
			return _alphaIndex[_sections[sectionIndex]];
		}

		public int GetSectionForPosition(int position)
		{
			int prevSection = 0;

			// Returns the last section whose first position is at or before the given one. With A
			// starting at 0 and B at 2, position 1 gives section 0 and position 2 gives section 1.
			for (var i = 0; i < _sections.Length; i++)
			{
				if (GetPositionForSection(i) > position)
				{
					break;
				}

				prevSection = i;
			}

			return prevSection;
		}

		public Object[] GetSections()
		{
			return _sectionsObjects;
		}

		void UpdateIndex()
		{
			_alphaIndex = new Dictionary<string, int>();
			for (var i = 0; i < Items.Count; i++)
			{
				// Only the first item with each leading character is recorded, so for Arabic,
				// Armenian and Bengali, A maps to 0 and B maps to 2.
				var text = Items[i]?.Text[0].ToString();
				if (text != null && !_alphaIndex.ContainsKey(text))
				{
					_alphaIndex.Add(text, i);
				}
			}

			_sections = new string[_alphaIndex.Keys.Count];
			_alphaIndex.Keys.CopyTo(_sections, 0);

			_sectionsObjects = new Object[_sections.Length];
			for (var i = 0; i < _sections.Length; i++)
			{
				// Wrapped as Java strings because GetSections hands Java objects to Android.
				_sectionsObjects[i] = new String(_sections[i]);
			}
		}

		protected override void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateIndex();
			base.OnItemsCollectionChanged(sender, e);
		}

		protected override void OnItemsChanged()
		{
			UpdateIndex();
			base.OnItemsChanged();
		}
	}
}
