/*
 * One history entry: when it occurred, a comment, an event id, the optional acting user's id and
 * name, and an optional file id.
 */
using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentHistoryItemModel
    {
        public DateTime DateOccured { get; set; }
        public string Comment { get; set; }
        public int EventId { get; set; }
        public int? UserAccountId { get; set; }
        public string UserFullName { get; set; }

        public int? AppointmentFileId { get; set; }
    }
}
