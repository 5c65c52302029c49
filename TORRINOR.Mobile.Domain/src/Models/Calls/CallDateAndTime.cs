/*
 * Formats a call's UTC start in local time for display. It shows "Today" or "Yesterday" when the
 * call falls on the current or previous local day, and the culture's short date otherwise. The
 * result then gets " at " and the short time.
 */
using System;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Calls
{
    public class CallDateAndTime
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        public DateTime StartDate { get; }

        public CallDateAndTime(DateTime startDate, IDateTimeProvider dateTimeProvider, ICultureInfoProvider cultureInfoProvider)
        {
            StartDate = startDate;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
        }

        public override string ToString()
        {
            var startDate = _dateTimeProvider.UtcToLocal(StartDate);
            var now = _dateTimeProvider.LocalNow();
            var dateTimeFormatInfo = _cultureInfoProvider.GetDateTimeFormatInfo();
            string result;
            if (startDate.Date == now.Date)
            {
                result = "Today";
            }
            else if (startDate.Date == now.Date.AddDays(-1))
            {
                result = "Yesterday";
            }
            else
            {
                result = startDate.ToString(dateTimeFormatInfo.ShortDatePattern);
            }

            result += " at " + startDate.ToString(dateTimeFormatInfo.ShortTimePattern);
            return result;
        }
    }
}
