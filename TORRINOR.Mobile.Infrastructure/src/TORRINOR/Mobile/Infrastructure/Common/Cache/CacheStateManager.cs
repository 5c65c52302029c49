/*
 * Tracks for each string id when its data was last refreshed and whether that refresh is still
 * fresh, with every call taking one shared lock. IsCacheValid registers an unseen id with no
 * refresh time, so the id reads as stale. UpdateCache then stamps the current UTC time, and the
 * CleanCache overloads clear the stamp to force the next refresh. Destroy forgets every id, so
 * each id's period is chosen again on its next query.
 */
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public static class CacheStateManager
    {
        private static readonly object Lock = new object();

        private static readonly Dictionary<string, CacheStateInfo> CachedMethods = 
            new Dictionary<string, CacheStateInfo>();

        public static bool IsCacheValid(string id, int? cacheInvalidationPeriod = null)
        {
            lock (Lock)
            {
                if (!CachedMethods.ContainsKey(id))
                {
                    // The period is fixed by the first query for an id, and later queries that
                    // pass another period do not change it.
                    CachedMethods.Add(id, new CacheStateInfo
                    {
                        UpdatedDate = null,
                        CacheInvalidationPeriod = cacheInvalidationPeriod ?? GlobalCacheSettings.CacheInvalidationPeriod
                    });
                }

                // Example: an entry stamped at time T with a period of 30000 stays valid while the
                // current UTC time is before T plus 30 seconds.
                return CachedMethods[id].UpdatedDate.HasValue
                    && CachedMethods[id].UpdatedDate.Value.AddMilliseconds(CachedMethods[id].CacheInvalidationPeriod) > DateTime.UtcNow;
            }
        }

        public static void UpdateCache(string id)
        {
            lock (Lock)
            {
                // An id that IsCacheValid has never registered is ignored here, so a stamp is kept
                // only for registered ids.
                if (CachedMethods.ContainsKey(id))
                {
                    CachedMethods[id].UpdatedDate = DateTime.UtcNow;
                }
            }
        }

        public static void CleanCache(string id)
        {
            lock (Lock)
            {
                if (CachedMethods.ContainsKey(id))
                {
                    CachedMethods[id].UpdatedDate = null;
                }
            }
        }

        /// <summary>
        /// Keeps every registered id and its period and clears only the stamps, unlike Destroy.
        /// </summary>
        public static void CleanCache()
        {
            lock (Lock)
            {
                foreach (var cachedMethod in CachedMethods)
                {
                    cachedMethod.Value.UpdatedDate = null;
                }
            }
        }

        public static void Destroy()
        {
            lock (Lock)
            {
                CachedMethods.Clear();
            }
        }
    }
}
