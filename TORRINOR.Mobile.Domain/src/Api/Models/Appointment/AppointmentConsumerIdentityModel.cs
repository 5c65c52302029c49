/*
 * Holds a consumer's name, phone, optional birth date and gender, a description and a free-text
 * consumer type string.
 */
using TORRINOR.Mobile.Domain.Models;
using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentConsumerIdentityModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public DateTime? BirthDate { get; set; }
        public int? GenderId { get; set; }
        /// <summary>
        /// Null only when GenderId is null; otherwise a plain unchecked cast.
        /// </summary>
        public GenderEnum? Gender => (GenderEnum?)GenderId;
        public string Description { get; set; }

        public string ConsumerType { get; set; }
    }
}
