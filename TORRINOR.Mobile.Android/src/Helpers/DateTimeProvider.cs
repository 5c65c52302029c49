/*
 * Implements IDateTimeProvider with the system clock: LocalNow returns DateTime.Now and UtcToLocal
 * converts through the device time zone with ToLocalTime.
 */
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using System;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime LocalNow()
        {
            return DateTime.Now;
        }

        public DateTime UtcToLocal(DateTime utc)
        {
            var local = utc.ToLocalTime();
            return local;
        }
    }
}
