/*
 * Carries the appointment id and text used to send a note.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class SendNoteModel
	{
		public int AppointmentId { get; set; }
		public string Note { get; set; }
	}
}
