/*
 * One collected signature: its id, the optional signer's account id, a name and its creation time.
 */
using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentSignatureModel
    {
        public int Id { get; set; }
        public int? UserAccountId { get; set; }
        public string Name { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
