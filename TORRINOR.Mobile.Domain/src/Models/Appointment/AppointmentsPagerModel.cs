/*
 * Paged query response of brief appointment models, adding nothing to its base.
 */
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public class AppointmentsPagerModel : Api.Models.QueryResponseModelBase<AppointmentModelBrief>
    {
    }
}
