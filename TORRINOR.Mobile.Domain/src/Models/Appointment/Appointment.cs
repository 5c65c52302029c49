/*
 * Appointment entity that stores its state, interpreter status and communication type as integer
 * ids and exposes them as enums by casting.
 */
using System;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public class Appointment : IEntity<int>
    {
        public int Id { get; set; }
        public string AccountUniqueIdString { get; set; }
        public int AppointmentStateId { get; set; }
        /// <summary>
        /// Casting an int to an enum never yields null, so this always has a value, even for an id
        /// that matches no defined member.
        /// </summary>
        public AppointmentStateEnum? AppointmentState => (AppointmentStateEnum?)AppointmentStateId;
        public int? AppointmentInterpreterStatusId { get; set; }
        /// <summary>
        /// Null only when AppointmentInterpreterStatusId is null.
        /// </summary>
        public AppointmentInterpreterStatusEnum? AppointmentInterpreterStatus => (AppointmentInterpreterStatusEnum?) AppointmentInterpreterStatusId;
        public DateTime StartTime { get; set; }
        public TimeSpan Duration { get; set; }
        public string Subject { get; set; }
        public string Requestor { get; set; }
        public string RequestorCompanyName { get; set; }
        public int CommunicationTypeId { get; set; }
        public TranslationTypeEnum? CommunicationType => (TranslationTypeEnum?)CommunicationTypeId;
        public Address Location { get; set; }
        public string Company { get; set; }
        public string CompanyImageUrl { get; set; }
    }
}
