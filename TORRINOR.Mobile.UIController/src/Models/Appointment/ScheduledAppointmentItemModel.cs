/*
 * Turns one scheduled call into a read-only list row holding its id, subject, a local-time date
 * range string and its appointment state, all computed once in the constructor.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using TORRINOR.Mobile.Domain.Models;
    using TORRINOR.Mobile.Domain.Models.Appointment;
    using TORRINOR.Mobile.Domain.Models.ScheduledCall;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Helpers;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
    using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

    public class ScheduledAppointmentItemModel : ModelBase
    {
        public int AppointmentId { get; }
        public string Subject { get; }
        public string Date { get; }
        public AppointmentStateEnum? AppointmentState { get; }

        /// <summary>
        /// Calls Description() on the nullable state and converts the text to title case for
        /// display.
        /// </summary>
        public string AppointmentStateDescription => 
            this.AppointmentState.Description().ToTitleCase();

        public ScheduledAppointmentItemModel(ScheduledCall scheduledCall, IDateTimeProvider dateTimeProvider, ICultureInfoProvider cultureInfoProvider)
        {
            this.AppointmentId = scheduledCall.AppointmentId;
            this.Subject = scheduledCall.Subject;

            // Both ends are converted from UTC to local time before formatting.
            var scheduledCallStart = dateTimeProvider.UtcToLocal(scheduledCall.Start);
            var scheduledCallEnd = dateTimeProvider.UtcToLocal(scheduledCall.End);
            var cultureInfoDateFormat = cultureInfoProvider.GetDateTimeFormatInfo();
            // Short date first, then start and end short times: with "h:mm tt", a call from 9:00
            // to 10:30 ends in " @ 9:00 AM - 10:30 AM". Only the start's date is shown.
            this.Date = scheduledCallStart.ToString(cultureInfoDateFormat.ShortDatePattern) 
                + " @ " 
                + scheduledCallStart.ToString(cultureInfoDateFormat.ShortTimePattern)
                + " - "
                + scheduledCallEnd.ToString(cultureInfoDateFormat.ShortTimePattern);

            this.AppointmentState = scheduledCall.AppointmentState;
        }
    }
}
