/*
 * Summary of one appointment for list display: id, state and interpreter status with enum views,
 * start time and duration, subject, requestor, communication type, location and company display
 * data.
 */
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentModelBrief
    {
        public int Id { get; set; }
        public string AccountUniqueIdString { get; set; }

        public int AppointmentStateId { get; set; }
        /// <summary>
        /// Never null, since the id is a non-nullable int; the interpreter status view below is
        /// null only when its id is.
        /// </summary>
        public AppointmentStateEnum? AppointmentState => (AppointmentStateEnum?)AppointmentStateId;

        public int? AppointmentInterpreterStatusId { get; set; }
        public AppointmentInterpreterStatusEnum? AppointmentInterpreterStatus => (AppointmentInterpreterStatusEnum?)AppointmentInterpreterStatusId;

        public DateTime StartTime { get; set; }

        /// <summary>
        /// There is no end time here; Duration is the only span given.
        /// </summary>
        public TimeSpan Duration { get; set; }

        public string Subject { get; set; }
        public string Requestor { get; set; }

        public string RequestorCompanyName { get; set; }

        public int CommunicationTypeId { get; set; }
        public TranslationTypeEnum? CommunicationType => (TranslationTypeEnum?)CommunicationTypeId;

        public AddressModel Location { get; set; }

        public string Company { get; set; }
        public string CompanyImageUrl { get; set; }
    }
}
