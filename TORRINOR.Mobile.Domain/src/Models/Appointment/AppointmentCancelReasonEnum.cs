/*
 * Reasons passed to the cancel calls of the appointment service, numbered explicitly from 1 to 6.
 */
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentCancelReasonEnum
    {
        Emergency = 1,
        NotNecessary = 2,
        NotShow = 3,
        MadeInError = 4,
        Other = 5,
        TimePassed = 6
    }
}
