/*
 * Declares two provider contracts: one returns the scheduled appointments view model and the other
 * the appointment info view model.
 */
using TORRINOR.Mobile.UIController.Models.Appointment;

namespace TORRINOR.Mobile.Android.Screens.Appointment.Interfaces
{
    public interface IScheduledAppointmentsViewModelProvider
    {
        ScheduledAppointmentsViewModel GetScheduledAppointmentsViewModel();
    }

    public interface IAppointmentInfoViewModelProvider
    {
        AppointmentInfoViewModel GetAppointmentInfoViewModel();
    }
}
