/*
 * Wraps a Language as a selection list item whose value is the language code and whose text is its
 * full name.
 */
using System;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.UIController.Models.Common
{
    public class LanguageSelectionListItemModel : SelectionListItemModel, IEquatable<LanguageSelectionListItemModel>
    {
        public Language Language { get; private set; }

        public override string Value => Language.Code;
        public override string Text => Language.FullName;

        public LanguageSelectionListItemModel(Language language)
        {
            Language = language;
        }
        public bool Equals(LanguageSelectionListItemModel other)
        {
            // The base == operator compares Value only, so two items can be == yet unequal here
            // when their names differ.
            return other != null && other.Language.Code == Language.Code && other.Language.Name == Language.Name;
        }
    }
}
