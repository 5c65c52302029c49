/*
 * Wraps a list of brief appointment summaries with no other data.
 */
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentsModel
    {
        public List<AppointmentModelBrief> Appointments { get; set; }
    }
}
