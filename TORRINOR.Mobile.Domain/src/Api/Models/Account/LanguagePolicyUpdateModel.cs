/*
 * Carries only a policy id, with no other data or behavior.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class LanguagePolicyUpdateModel
    {
        public int PolicyId { get; set; }
    }
}
