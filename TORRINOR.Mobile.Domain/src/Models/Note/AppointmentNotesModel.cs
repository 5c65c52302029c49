/*
 * Extends a paged list of notes with the appointment it belongs to.
 */
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class AppointmentNotesModel : QueryResponseModelBase<NoteModel>
	{
		public int AppointmentId { get; set; }
		public string AccountUniqueId { get; set; }
	}
}
