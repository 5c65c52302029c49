/*
 * Client platforms numbered from 1; default(Platform) is 0 and names no member.
 */
namespace TORRINOR.Mobile.Domain.Api.Models
{
    public enum Platform
    {
        IOS = 1,
        Android = 2
    }
}
