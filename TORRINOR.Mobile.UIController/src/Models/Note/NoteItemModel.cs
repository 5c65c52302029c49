/*
 * Converts a note from the service into a display row with the note's text, author name, picture
 * key, IsNew flag and local date and time strings. CreatedDateFormated is also the key that
 * AppointmentNotesViewModel groups notes by under date headers.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.Note
{
    public class NoteItemModel : NoteItemModelBase
    {
        public int NoteId { get; }
        public string UserFullName { get; }

        public string UserPicturePath { get; }

        public string CreatedTimeFormated { get; }

        public string CreatedDateFormated { get; }

        public string Note { get; }

        public bool IsNew { get; }

        public override ItemTypeEnum ItemType => ItemTypeEnum.Note;

        public NoteItemModel(Domain.Models.Note.NoteModel dateModel, IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
        {
            NoteId = dateModel.NoteId;
            UserFullName = dateModel.UserFullName;
            // The picture key from the service is stored as the path without any conversion.
            UserPicturePath = dateModel.UserPictureKey;
            // The UTC creation time is converted to local time first, so the date and the time are
            // both local. A note made late in the UTC day can therefore fall under the next or
            // previous local date.
            var createdDateLocal = dateTimeProvider.UtcToLocal(dateModel.CreatedDate);
            var cultureInfo = cultureInfoProvider.GetDateTimeFormatInfo();
            // The provider's culture patterns are used. For a short time pattern of h:mm tt, 14:05
            // local becomes "2:05 PM".
            CreatedTimeFormated = createdDateLocal.ToString(cultureInfo.ShortTimePattern);
            CreatedDateFormated = createdDateLocal.ToString(cultureInfo.ShortDatePattern);
            Note = dateModel.Note;
            IsNew = dateModel.IsNew;
        }
    }
}
