/*
 * Common base for rows in the grouped notes list; ItemType tells whether a row is a date header or
 * a note.
 */
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.Note
{
    public abstract class NoteItemModelBase : ModelBase
    {
        public enum ItemTypeEnum
        {
            Date,
            Note
        }

        public abstract ItemTypeEnum ItemType { get; }
    }
}
