/*
 * Base selection list item that holds a value, display text and a selected flag; subclasses
 * override Value and Text to derive them from a domain object.
 */
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.Common
{
    public class SelectionListItemModel : ModelBase
    {
        public virtual string Value { get; private set; }
        public virtual string Text { get; private set; }
        public bool Selected { get; set; }

        public SelectionListItemModel()
        {
        }

        public SelectionListItemModel(string val, string text) : this(val, text, false)
        {
        }

        public SelectionListItemModel(string val, string text, bool selected)
        {
            Value = val;
            Text = text;
            Selected = selected;
        }

        public static bool operator ==(SelectionListItemModel a, SelectionListItemModel b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((a is null) || (b is null))
            {
                return false;
            }

            // Equality ignores Text and Selected, so two items with Value "en" but different texts
            // are ==. Two nulls are equal through the reference check above, while one null
            // against an item is unequal.
            return a.Value == b.Value;
        }

        public static bool operator !=(SelectionListItemModel a, SelectionListItemModel b)
        {
            return !(a == b);
        }
    }
}
