using TORRINOR.Mobile.Domain.Models.Appointment;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    /// <summary>
    /// OtherReason is the user's text for the Other reason.
    /// </summary>
    public class AppointmentCancelModel
    {
        public int AppointmentId { get; set; }
        public AppointmentCancelReasonEnum Reason { get; set; }
        public string OtherReason { get; set; }
    }
}
