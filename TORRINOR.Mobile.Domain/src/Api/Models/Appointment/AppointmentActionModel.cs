using TORRINOR.Mobile.Domain.Models.Appointment;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    /// <summary>
    /// Fires one trigger of the appointment's workflow.
    /// </summary>
    public class AppointmentActionModel
    {
        public int AppointmentId { get; set; }
        public AppointmentTriggerEnum Action { get; set; }
    }
}
