/*
 * Contract for appointment notes: paged notes for one appointment, paged notes overall with a sort
 * key and search string, a count of new notes, and sending a note.
 */
using TORRINOR.Mobile.Domain.Models.Note;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface INoteService
    {
        Task<AppointmentNotesModel> GetAppointmentNotes(int appointmentId, int pageSize, int pageIndex);
        Task<AllNotesModel> GetAllNotes(int pageSize, int pageIndex, string sortBy, string searchString);
        Task<NewNotesCountModel> GetNewNotesCount();
        Task SendNote(int appointmentId, string note);
    }
}
