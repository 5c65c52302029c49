/*
 * Formats an appointment's start and length for display. The stored UTC start is converted to
 * local time. It is labelled "Today" or "Tomorrow" when it falls on the current local day or the
 * next one; otherwise it is shown with the culture's short date pattern. The short time and the
 * duration follow.
 */
using System;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public class AppointmentDateAndDuration
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        public DateTime StartDate { get; }

        public TimeSpan Duration { get; }

        public AppointmentDateAndDuration(DateTime startDate, TimeSpan duration, IDateTimeProvider dateTimeProvider, ICultureInfoProvider cultureInfoProvider)
        {
            StartDate = startDate;
            Duration = duration;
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
            else if (startDate.Date == now.Date.AddDays(1))
            {
                result = "Tomorrow";
            }
            else
            {
                result = startDate.ToString(dateTimeFormatInfo.ShortDatePattern);
            }

            // Only the Hours and Minutes parts are printed, so a length of 1:30 gives "for 1h
            // 30min". Days and seconds of the TimeSpan are not shown.
            result += 
                $" @ {startDate.ToString(dateTimeFormatInfo.ShortTimePattern)} for {Duration.Hours}h {Duration.Minutes}min";
            
            return result;
        }
    }
}
