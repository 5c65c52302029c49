/*
 * Holds the mutable default expiry, in milliseconds, for ids registered without a period.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public static class GlobalCacheSettings
    {
        private const int DefaultCacheInvalidationPeriod = 30000;
        public static int CacheInvalidationPeriod = 30000;
    }
}
