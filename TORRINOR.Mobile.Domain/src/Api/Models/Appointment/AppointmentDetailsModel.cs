/*
 * Holds optional appointment details: recurrence settings, service subtype, text fields, priority,
 * interpreter count and names, and gender preference; every value-type property is nullable, so a
 * field that was not sent stays null.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentDetailsModel
    {
        public int? RecurrenceId { get; set; }
        public int? CustomRecurrenceInterval { get; set; }
        public System.DateTime? RecurrenceUntil { get; set; }
        public int? RecurrenceAppointmentsNumber { get; set; }
        public int? ServiceSubTypeId { get; set; }
        public string OtherServiceSubType { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public string RecordId { get; set; }
        public int? PriorityId { get; set; }
        /// <summary>
        /// Passes a null PriorityId through as null; any other id is cast unchecked, so an id the
        /// enum does not define still yields a non-null value.
        /// </summary>
        public AppointmentPriorityEnum? Priority => (AppointmentPriorityEnum?)PriorityId;
        public string SpecialPriority { get; set; }
        public int? ServiceClassification { get; set; }
        public int? NumberOfInterpreters { get; set; }
        public List<string> OtherInterpreters { get; set; }
        public int? GenderPreferenceId { get; set; }
        /// <summary>
        /// Same null pass-through and unchecked cast as Priority.
        /// </summary>
        public GenderPreferenceEnum? GenderPreference => (GenderPreferenceEnum?)GenderPreferenceId;
    }
}
