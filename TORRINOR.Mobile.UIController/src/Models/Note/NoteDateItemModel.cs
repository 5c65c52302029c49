/*
 * A date header row in the grouped notes list, carrying the formatted date shared by the notes
 * under it.
 */
namespace TORRINOR.Mobile.UIController.Models.Note
{
    public class NoteDateItemModel : NoteItemModelBase
    {
        public string CreatedDateFormated { get; }

        public override ItemTypeEnum ItemType => ItemTypeEnum.Date;

        public NoteDateItemModel(string createDateFormated)
        {
            CreatedDateFormated = createDateFormated;
        }
    }
}
