/*
 * Converts UTC times to local time and gives the current local time.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IDateTimeProvider
    {
        DateTime UtcToLocal(DateTime utc);

        DateTime LocalNow();
    }
}
