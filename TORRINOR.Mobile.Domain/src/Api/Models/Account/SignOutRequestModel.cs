/*
 * Carries only an app instance id, with no other data.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class SignOutRequestModel
    {
        public string AppInstanceId { get; set; }
    }
}
