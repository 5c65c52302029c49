/*
 * Int-keyed repository of ScheduledCallData that adds a GetOrCreate method taking no key.
 */
using TORRINOR.Mobile.Domain.Models.ScheduledCall;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public interface IScheduledCallDataRepository : IRepository<int, ScheduledCallData>
    {
        ScheduledCallData GetOrCreate();
    }
}
