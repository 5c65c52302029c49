/*
 * Gender preference, from strict choices through preferred ones to none.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum GenderPreferenceEnum
    {
        MaleOnly = 1,
        FemaleOnly = 2,
        MalePreferred = 3,
        FemalePreferred = 4,
        NoPreference = 5
    }
}
