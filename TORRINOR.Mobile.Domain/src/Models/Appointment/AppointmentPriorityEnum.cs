/*
 * Four appointment priority levels, numbered 1 to 4 from Regular to Special.
 */
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentPriorityEnum
    {
        Regular = 1,
        Rush = 2,
        Emergency = 3,
        Special = 4,
    }
}
