/*
 * Policy list kinds passed to AccountGetCompanyPolicies; values start at 1.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public enum ListPolicyTypeEnum
    {
        ServiceType = 1,
        TranslationType = 2,
        AppointmentTag = 3
    }
}
