/*
 * Sort order choices. None is 3, not 0, so an unset value matches no member.
 */
namespace TORRINOR.Mobile.Domain.Api.Models
{
    public enum SortDirectionEnum
    {
        Ascending = 1,
        Descending = 2,
        None = 3
    }
}
