/*
 * Pairs an optional appointment trigger with an optional appointment event.
 */
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public class AppointmentActionInfoModel
    {
        public AppointmentTriggerEnum? Action { get; set; }
        public AppointmentEventEnum? Event { get; set; }
    }
}
