/*
 * Builds CachedMethod instances either from delegates or from receiver and provider objects.
 * Overloads without an id generate a new GUID string, so each call yields its own cache entry that
 * no other wrapper shares. Passing an explicit id lets several wrappers share one freshness record
 * in CacheStateManager. The delegate overloads wrap their Action and Func arguments in the
 * Function adapters and forward to the interface overloads, which call the constructors.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache.Helpers
{
  public static class CacheHelper
  {
    public static CachedMethod<TParam, TResult> Wrap<TParam, TResult>(int cacheInvalidationPeriod, Action receiverFunc, Func<TParam, TResult> provideFunc)
    {
      // A new GUID on every call means wrapping the same function twice gives two independent
      // entries, and each needs its own first refresh.
      return Wrap<TParam, TResult>(Guid.NewGuid().ToString(), cacheInvalidationPeriod, new FunctionCacheValueReceiver(receiverFunc), new FunctionCacheValueProvider<TParam, TResult>(provideFunc));
    }

    public static CachedMethod<TParam, TResult> Wrap<TParam, TResult>(string id, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver, ICacheValueProvider<TParam, TResult> cacheValueProvider)
    {
      return new CachedMethod<TParam, TResult>(id, cacheInvalidationPeriod, cacheValueReceiver, cacheValueProvider);
    }

    public static CachedMethod<TResult> Wrap<TResult>(int cacheInvalidationPeriod, Action receiverFunc, Func<TResult> provideFunc)
    {
      return Wrap<TResult>(Guid.NewGuid().ToString(), cacheInvalidationPeriod, new FunctionCacheValueReceiver(receiverFunc), new FunctionCacheValueProvider<TResult>(provideFunc));
    }

    /// <summary>
    /// When wrappers share an id but pass different periods, the first IsCacheValid call for that
    /// id fixes the period they all use.
    /// </summary>
    public static CachedMethod<TResult> Wrap<TResult>(string id, int cacheInvalidationPeriod, Action receiverFunc, Func<TResult> provideFunc)
    {
      return Wrap<TResult>(id, cacheInvalidationPeriod, new FunctionCacheValueReceiver(receiverFunc), new FunctionCacheValueProvider<TResult>(provideFunc));
    }

    public static CachedMethod Wrap(string id, int cacheInvalidationPeriod, Action receiverFunc)
    {
      return Wrap(id, cacheInvalidationPeriod, new FunctionCacheValueReceiver(receiverFunc));
    }

    public static CachedMethod<TResult> Wrap<TResult>(string id, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver, ICacheValueProvider<TResult> cacheValueProvider)
    {
      return new CachedMethod<TResult>(id, cacheInvalidationPeriod, cacheValueReceiver, cacheValueProvider);
    }

    /// <summary>
    /// The non-generic result only refreshes, and it has no provider to read a value back.
    /// </summary>
    public static CachedMethod Wrap(string id, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver)
    {
      return new CachedMethod(id, cacheInvalidationPeriod, cacheValueReceiver);
    }
  }
}
