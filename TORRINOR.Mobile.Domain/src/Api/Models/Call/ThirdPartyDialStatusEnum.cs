/*
 * States of a third-party dial, from requested through connected to several end states.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    public enum ThirdPartyDialStatusEnum
    {
        Requested = 1,
        Calling = 2,
        Connecting = 3,
        Connected = 4,
        Abandoned = 5,
        Completed = 6,
        Failed = 7,
        Removed = 8
    }
}
