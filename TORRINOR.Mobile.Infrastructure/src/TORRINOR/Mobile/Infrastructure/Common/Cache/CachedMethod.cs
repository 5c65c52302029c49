/*
 * Joins a cache id to a receiver that refreshes data and, in the generic forms, to a provider that
 * reads the current value. UpdateCache asks CacheStateManager whether the id is fresh. When it is
 * not, UpdateCache calls the receiver and then stamps the id, so the stamp is set only after
 * Receive returns without throwing. GetResult refreshes when stale and then reads through the
 * provider, while GetCachedResult reads without refreshing. Each Async variant runs the same work
 * on a task started by Task.Factory.StartNew.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public class CachedMethod
    {
        public string MethodId { get; private set; }

        /// <summary>
        /// Milliseconds, as CacheStateManager adds it with AddMilliseconds.
        /// </summary>
        protected int CacheInvalidationPeriod { get; private set; }

        protected ICacheValueReceiver CacheValueReceiver{ get; private set; }

        public CachedMethod(string methodId, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver)
        {
            this.MethodId = methodId;
            this.CacheInvalidationPeriod = cacheInvalidationPeriod;
            this.CacheValueReceiver = cacheValueReceiver;
        }

        public void InvalidateCache()
        {
            CacheStateManager.CleanCache(this.MethodId);
        }

        /// <summary>
        /// Passes no period, so if this is the first query for the id, it is registered with the
        /// GlobalCacheSettings period instead of this instance's period.
        /// </summary>
        public bool IsCacheValid()
        {
            return CacheStateManager.IsCacheValid(this.MethodId);
        }

        public void UpdateCache()
        {
            if (!CacheStateManager.IsCacheValid(this.MethodId, this.CacheInvalidationPeriod))
            {
                // If Receive throws, the stamp below is skipped and the entry stays stale, so the
                // next call tries again.
                this.CacheValueReceiver.Receive();
                CacheStateManager.UpdateCache(this.MethodId);
            }
        }

        public Task UpdateCacheAsync()
        {
            return Task.Factory.StartNew(this.UpdateCache);
        }
    }

    public class CachedMethod<TResult> : CachedMethod
    {
        protected ICacheValueProvider<TResult> CacheValueProvider { get; private set; }

        public CachedMethod(string methodId, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver, ICacheValueProvider<TResult> cacheValueProvider)
            : base(methodId, cacheInvalidationPeriod, cacheValueReceiver)
        {
            this.CacheValueProvider = cacheValueProvider;
        }

        public TResult GetResult()
        {
            this.UpdateCache();

            // The provider is read on every call, whether or not a refresh happened; only the
            // receiver call depends on staleness.
            return this.CacheValueProvider.Provide();
        }

        public Task<TResult> GetResultAsync()
        {
            return Task.Factory.StartNew(this.GetResult);
        }

        public TResult GetCachedResult()
        {
            // Skips the freshness check, so Receive is never invoked on this path.
            return this.CacheValueProvider.Provide();
        }

        public Task<TResult> GetCachedResultAsync()
        {
            return Task.Factory.StartNew(this.GetCachedResult);
        }
    }

    public class CachedMethod<TParam, TResult> : CachedMethod
    {
        protected ICacheValueProvider<TParam, TResult> CacheValueProvider { get; private set; }

        public CachedMethod(string methodId, int cacheInvalidationPeriod, ICacheValueReceiver cacheValueReceiver, ICacheValueProvider<TParam, TResult> cacheValueProvider)
            : base(methodId, cacheInvalidationPeriod, cacheValueReceiver)
        {
            this.CacheValueProvider = cacheValueProvider;
        }

        public TResult GetResult(TParam param)
        {
            this.UpdateCache();

            return this.CacheValueProvider.Provide(param);
        }

        public Task<TResult> GetResultAsync(TParam param)
        {
            // The lambda captures param, so the task reads the value passed to this call.
            return Task.Factory.StartNew(() => GetResult(param));
        }

        public TResult GetCachedResult(TParam param)
        {
            return this.CacheValueProvider.Provide(param);
        }

        public Task<TResult> GetCachedResultAsync(TParam param)
        {
            return Task.Factory.StartNew(() => GetCachedResult(param));
        }
    }
}
