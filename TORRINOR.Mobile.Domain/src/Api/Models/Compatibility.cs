/*
 * Three compatibility levels numbered 1 to 3, so the zero default matches none of them.
 */
namespace TORRINOR.Mobile.Domain.Api.Models
{
    public enum Compatibility
    {
        UpToDate = 1,
        UpdateAvailable = 2,
        Incompatible = 3
    }
}
