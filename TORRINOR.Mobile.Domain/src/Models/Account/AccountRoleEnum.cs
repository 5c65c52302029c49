/*
 * Numbers the account roles 1 through 9 explicitly, so each value stays the same whatever order
 * the members are listed in.
 */
namespace TORRINOR.Mobile.Domain.Models.Account
{
    public enum AccountRoleEnum
    {
        CorporateClientAdmin = 1,
        CorporateClient = 2,
        IndependentClient = 3,
        CorporateInterpreterAdmin = 4,
        CorporateInterpreter = 5,
        IndependentInterpreter = 6,
        CorporateClientRootAdmin = 7,
        CorporateInterpreterRootAdmin = 8,
        Administrator = 9
    }
}
