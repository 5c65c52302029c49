/*
 * Two kinds of distance rule, as a rate or as a service, numbered 1 and 2.
 */
namespace TORRINOR.Mobile.Domain.Models.Expenses
{
    public enum DistanceRuleTypeEnum
    {
        DistanceAsRate = 1,
        DistanceAsService = 2,
    }
}
