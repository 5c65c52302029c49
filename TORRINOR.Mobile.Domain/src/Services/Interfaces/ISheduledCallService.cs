/*
 * Contract for scheduled calls. The count, today's list and the next call come back as
 * CachedMethod wrappers, and each has its own invalidate method. Join, leave and complete are
 * async calls.
 */
using TORRINOR.Mobile.Domain.Models.ScheduledCall;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ISheduledCallService
    {
        CachedMethod<int> GetScheduledCallsCount();
        CachedMethod<IList<ScheduledCall>> GetTodayScheduledCalls();
        CachedMethod<NextScheduledCall> GetNextScheduledCall();

        void InvalidateCachedScheduledCallsCount();
        void InvalidateCachedTodayScheduledCalls();
        void InvalidateCachedNextScheduledCall();

        Task JoinAsync(int id);
        Task LeaveAsync();
        Task CompleteAsync(int appointmentId);
    }
}
