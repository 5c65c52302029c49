/*
 * Appointment states numbered 1 to 11 explicitly. Draft sits at 1, so the default value 0 names no
 * state.
 */
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentStateEnum
    {
        Draft = 1,
        New = 2,
        InterpretersAssigned = 3,
        InterpretersReady = 4,
        Scheduled = 5,
        InProgress = 6,
        Completed = 7,
        Cancelled = 8,
        Archived = 9,
        NoShow = 10,
        Late = 11
    }
}
