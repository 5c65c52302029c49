/*
 * Statuses an interpreter can hold on an appointment, numbered explicitly. The value 12 is
 * skipped, so casting 12 to this enum yields an unnamed value.
 */
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentInterpreterStatusEnum
    {
        Invited = 1,
        Assigned = 2,
        AssignedAndNotificated = 3,
        Confirmed = 4,
        Scheduled = 5,
        ScheduledAndNotificated = 6,
        ParticipationCanceled = 7,
        Declined = 8,
        Rejected = 9,
        RejectedAndNotificated = 10,
        OpportunityLost = 11,
        ConfirmedOnBehalf = 13,
        ParticipationCanceledAndNotificated = 14,
        RejectedAndRemoved = 15,
        SuggestedByClient = 16
    }
}
