/*
 * A narrower gender choice: male only, female only, or no preference.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum GenderToCallEnum
    {
        MaleOnly = 1,
        FemaleOnly = 2,
        NoPreference = 3
    }
}
