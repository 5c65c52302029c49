/*
 * Holds the last refresh time and the expiry period, in milliseconds, of one cache entry.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public class CacheStateInfo
    {
        public DateTime? UpdatedDate { get; set; }

        public int CacheInvalidationPeriod { get; set; }
    }
}
