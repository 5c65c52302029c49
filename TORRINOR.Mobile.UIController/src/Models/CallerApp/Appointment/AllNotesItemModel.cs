/*
 * Copies one server block of appointment notes into display fields. The appointment date is
 * converted from UTC to local time and shown in the culture's short patterns. Each of the latest
 * notes is wrapped as a NoteItemModel with the same providers.
 */
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Models.Note;

namespace TORRINOR.Mobile.UIController.Models.CallerApp.Appointment
{
    /// <summary>
    /// One appointment in the all-notes list with its latest notes.
    /// </summary>
    public class AllNotesItemModel
    {
        public int AppointmentId { get; }
        public string AccountUniqueId { get; }
        public string AppointmentIdFormated => $"APPOINTMENT #{AccountUniqueId}";
        public string CompanyName { get; }
        public string AppointmentDateFormated { get; }
        public AppointmentStateEnum? AppointmentState { get; }
        public IList<NoteItemModel> Notes { get; }

        public AllNotesItemModel(AppointmentNotesBlockModel block, IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
        {
            AppointmentId = block.AppointmentId;
            AccountUniqueId = block.AccountUniqueId;
            // The company shown is the interpreter company of the block.
            CompanyName = block.InterpreterCompanyName;
            AppointmentState = block.AppointmentState;

            var format = cultureInfoProvider.GetDateTimeFormatInfo();
            var appointmentDate = dateTimeProvider.UtcToLocal(block.AppointmentDate);
            // The short date and short time are joined by a space.
            AppointmentDateFormated = appointmentDate.ToString(format.ShortDatePattern) + " " + appointmentDate.ToString(format.ShortTimePattern);

            // A null note list gives an empty Notes list, so the row can be drawn without a null
            // check.
            Notes = (block.LastNotes ?? new List<NoteModel>())
                .Select(x => new NoteItemModel(x, dateTimeProvider, cultureInfoProvider))
                .ToList();
        }
    }
}
