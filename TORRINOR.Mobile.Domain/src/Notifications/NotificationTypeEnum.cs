/*
 * Notification kinds numbered 1 to 6, from an incoming call to being added as a contact.
 */
namespace TORRINOR.Mobile.Domain.Notifications
{
    public enum NotificationTypeEnum
    {
        IncomingCall = 1,
        Poke = 2,
        Announcement = 3,
        Appointment = 4,
        AppointmentNote = 5,
        AddedAsAContact = 6,
    }
}
