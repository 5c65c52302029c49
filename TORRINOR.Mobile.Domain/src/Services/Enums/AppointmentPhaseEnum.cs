/*
 * Appointment phases numbered from 0, so the default value is Invitations. GetAppointmentPhase
 * returns a nullable of this type.
 */
namespace TORRINOR.Mobile.Domain.Services.Enums
{
    public enum AppointmentPhaseEnum
    {
        Invitations = 0,
        Accepted = 1,
        Confirmed = 2,
        InProgress = 3
    }
}
