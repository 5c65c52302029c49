/*
 * Holds an appointment's start and end times for the user to confirm, and sends the confirmation
 * to the appointment service. Load copies the times from the appointment, converting them from UTC
 * to local time, and works out whether confirmation is needed. ConfirmTime later sends the loaded
 * id and times inside a UI-blocking process.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using System;
    using System.Threading.Tasks;

    using TORRINOR.Mobile.Domain.Api.Models.Appointment;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
    using TORRINOR.Mobile.UIController.Models.Base;

    public class ConfirmTimeViewModel : NorlaroViewModelBase
    {
        private readonly IAppointmentService _appointmentService;

        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        public int AppointmentId { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Formats the time with the current culture's short time pattern; for example, 14:05
        /// becomes "2:05 PM" where that pattern is "h:mm tt".
        /// </summary>
        public string StartTimeFormated => this.StartTime.ToString(this._cultureInfoProvider.GetDateTimeFormatInfo().ShortTimePattern);
        public string EndTimeFormated => this.EndTime.ToString(this._cultureInfoProvider.GetDateTimeFormatInfo().ShortTimePattern);

        public DateTime? StartTimeConfirmedDate { get; private set; }
        public DateTime? EndTimeConfirmedDate { get; private set; }

        public bool ShouldConfirmTime { get; private set; }

        public ConfirmTimeViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IDateTimeProvider dateTimeProvider,
            IUserService userService,
            IAppointmentService appointmentService,
            IProcessStorage processStorage,
            IUserServiceAuthController userServiceAuthController,
            ICultureInfoProvider cultureInfoProvider)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            this._appointmentService = appointmentService;

            this._dateTimeProvider = dateTimeProvider;
            this._cultureInfoProvider = cultureInfoProvider;
        }

        public void Load(AppointmentInfoModel appointment)
        {
            this.AppointmentId = appointment.Id;
            // The appointment's times are converted from UTC, so StartTime and EndTime hold local
            // time from here on.
            this.StartTime = this._dateTimeProvider.UtcToLocal(appointment.StartTime);
            this.EndTime = this._dateTimeProvider.UtcToLocal(appointment.EndTime);
            this.StartTimeConfirmedDate = appointment.StartTimeConfirmedDate;
            this.EndTimeConfirmedDate = appointment.EndTimeConfirmedDate;
            // Confirmation is needed when either end of the range requires it, and is false only
            // when neither does.
            this.ShouldConfirmTime = appointment.StartTimeConfirmationRequired || appointment.EndTimeConfirmationRequired;
        }

        public async Task ConfirmTime()
        {
            // Returns without a request or any change to validation when the user is signed out or
            // offline.
            if (!this.UserService.IsAuthenticated || !this.IsNetworkConnected)
            {
                return;
            }

            // The process name joins the class and method names, giving this action one fixed key.
            // Validation is cleared first so that only errors from this request remain. The times
            // are sent as they are held, which is local time after Load.
            await this.StartUIBlockingProcessIfNeeded(nameof(ConfirmTimeViewModel) + "." + nameof(this.ConfirmTime), async () =>
            {
                this.ValidationContainer.Clear();

                await this._appointmentService.ConfirmTimes(this.AppointmentId, this.StartTime, this.EndTime);
            });
        }
    }
}
