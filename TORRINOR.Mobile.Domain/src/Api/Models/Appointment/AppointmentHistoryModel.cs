/*
 * Wraps a list of history items; nothing here sorts or filters them.
 */
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentHistoryModel
    {
        public List<AppointmentHistoryItemModel> Items { get; set; }
    }
}
