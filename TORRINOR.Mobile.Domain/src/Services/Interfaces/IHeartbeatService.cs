/*
 * Contract for a single async heartbeat call that yields a Boolean.
 */
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IHeartbeatService
    {
        Task<Boolean> HeartbeatOnline();
    }
}
