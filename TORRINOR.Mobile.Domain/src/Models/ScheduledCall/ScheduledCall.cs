/*
 * Holds one calendar call keyed by its appointment id, with subject, start, end and appointment
 * state.
 */
using System;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.ScheduledCall
{
	public class ScheduledCall : IEntity<int>
    {
        public int Id { get; set; }
		/// <summary>
		/// Here the direction is reversed from NextScheduledCall, so AppointmentId reads Id.
		/// </summary>
		public int AppointmentId => Id;

        public string Subject { get; set; }
		public int AppointmentStateId { get; set; }
		/// <summary>
		/// Casts on every read without checking the range, and never yields null.
		/// </summary>
		public AppointmentStateEnum? AppointmentState => (AppointmentStateEnum)AppointmentStateId;

		public DateTime Start { get; set; }
		public DateTime End { get; set; }
	}
}
