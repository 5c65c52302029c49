using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    /// <summary>
    /// The actual start and end of an appointment as the interpreter confirms them.
    /// </summary>
    public class AppointmentConfirmTimesModel
    {
        public int AppointmentId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
