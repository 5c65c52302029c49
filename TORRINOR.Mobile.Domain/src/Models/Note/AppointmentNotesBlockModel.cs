/*
 * Groups the latest notes of one appointment with that appointment's id, date, company and state.
 */
using System;
using TORRINOR.Mobile.Domain.Models.Appointment;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class AppointmentNotesBlockModel
	{
		public int AppointmentId { get; set; }
		public string AccountUniqueId { get; set; }
		public DateTime AppointmentDate { get; set; }
		public string InterpreterCompanyName { get; set; }

		public int AppointmentStateId { get; set; }
		/// <summary>
		/// Casts the stored id on every read; the result is never null despite the nullable type,
		/// and the cast does not check the range.
		/// </summary>
		public AppointmentStateEnum? AppointmentState => (AppointmentStateEnum)AppointmentStateId;

		public List<NoteModel> LastNotes { get; set; }
	}
}
