/*
 * Holds one email address string and no other data or behavior.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class ForgotPasswordModel
    {
        public string Email { get; set; }
    }
}
