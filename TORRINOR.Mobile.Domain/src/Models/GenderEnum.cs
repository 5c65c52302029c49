/*
 * Gender values 1 to 3; zero, the default, names no member.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum GenderEnum
    {
        Male = 1,
        Female = 2,
        Other = 3
    }
}
