/*
 * Contract that gives interpreter info through a CachedMethod, with a method to invalidate that
 * cache.
 */
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.Common.Cache;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IInterpreterService
    {
        CachedMethod<InterpreterInfo> GetInterpreterInfo();
        void InvalidateCachedInterpreterInfo();
    }
}
