/*
 * Model with one flag, IsMultiAccount.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Profile
{
    public class InterpreterInfoModelMobile
    {
        public bool IsMultiAccount { get; set; }
    }
}
