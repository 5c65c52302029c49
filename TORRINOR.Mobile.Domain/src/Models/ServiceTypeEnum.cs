/*
 * Service categories numbered 1 to 5, from personal through federal.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum ServiceTypeEnum
    {
        Personal = 1,
        Medical = 2,
        Legal = 3,
        Business = 4,
        Federal = 5
    }
}
