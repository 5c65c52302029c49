/*
 * Names one party whose signature is required: optional user account id, full name and account
 * type.
 */
using TORRINOR.Mobile.Domain.Models.Account;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentSignatureRequiredModel
    {
        public int? UserAccountId { get; set; }
        public string FullName { get; set; }
        public AccountTypeEnum AccountType { get; set; }
    }
}
