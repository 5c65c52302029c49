/*
 * Reads the interpreter's appointments for the selected filter through the appointment service's
 * cached methods and wraps each one in an AppointmentItemModel inside a list the view binds to.
 * Load chooses the service method from FilterType and awaits it. It then drops the result if the
 * filter changed during the wait. LoadFromServer invalidates the service cache before it loads.
 * The constructor subscribes to the updates service's scheduled-call count event, which reloads
 * from the server on the main thread, and Destroy unsubscribes; until Destroy runs, the service
 * holds this instance through the handler and keeps reloading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment
{
    /// <summary>
    /// The interpreter's appointments of one phase (the filter tab), read from the service's cached lists.
    /// </summary>
    public class AppointmentsViewModel : NorlaroViewModelBase
    {
        /// <summary>
        /// The value is the tab index, so the order must follow the tabs.
        /// </summary>
        public enum FilterTypeEnum
        {
            Invitations = 0,
            Accepted = 1,
            Confirmed = 2,
            InProgress = 3
        }

        private readonly IAppointmentService _appointmentService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;
        private readonly IUpdatesService _updatesService;

        /// <summary>
        /// Starts as Invitations (0), the enum's default, which is the first tab.
        /// </summary>
        private FilterTypeEnum _filterType;

        public FilterTypeEnum FilterType
        {
            get => _filterType;
            set
            {
                // Setting the same tab again returns here, so PropertyChanged is not raised.
                if (_filterType == value)
                {
                    return;
                }

                _filterType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Getter-only, so bindings keep the same list instance for the view model's lifetime; Load
        /// changes its content.
        /// </summary>
        public NotifiableList<AppointmentItemModel> Appointments { get; } = new NotifiableList<AppointmentItemModel>();

        public AppointmentsViewModel(
            IValidationContainer validationContainer,
            IDateTimeProvider dateTimeProvider,
            IDialogStorage dialogs,
            IProcessStorage processStorage,
            IUserService userService,
            IAppointmentService appointmentService,
            IUserServiceAuthController userServiceAuthController,
            IUpdatesService updatesService,
            ICultureInfoProvider cultureInfoProvider)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            _appointmentService = appointmentService;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
            _updatesService = updatesService;

            // A scheduled-call count change means appointments moved between states.
            _updatesService.ScheduledCallQuantityChanged += UpdatesServiceOnScheduledCallQuantityChanged;
        }

        /// <summary>
        /// Shows the list of the current filter; the service fetches it only when its cache is stale.
        /// </summary>
        public override async Task Load()
        {
            await base.Load();

            // With no signed-in user or no network, the list keeps its previous content rather
            // than being cleared.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // The filter is taken before the await so that the check below can compare it with
            // FilterType after the fetch.
            var filter = FilterType;
            var appointments = await GetAppointments(filter).GetResultAsync();

            // A result for a filter the user has left is dropped; the newer Load fills the list.
            if (filter != FilterType)
            {
                return;
            }

            // A null result empties the list, so the items of the previous filter are not left on
            // screen.
            if (appointments != null)
            {
                Appointments.Reset(appointments.Select(x => new AppointmentItemModel(x, _dateTimeProvider, _cultureInfoProvider)));
            }
            else
            {
                Appointments.Clear();
            }
        }

        /// <summary>
        /// Drops the cached lists so Load asks the server again.
        /// </summary>
        public async Task LoadFromServer()
        {
            // Invalidating must come first; after Load, it would leave this Load with the cached
            // list.
            _appointmentService.InvalidateCachedAppointments();

            await Load();
        }

        public override void Destroy()
        {
            // Detaches the handler added in the constructor; without this the updates service
            // keeps reaching this instance and reloading it after it is destroyed.
            _updatesService.ScheduledCallQuantityChanged -= UpdatesServiceOnScheduledCallQuantityChanged;

            base.Destroy();
        }

        /// <summary>
        /// The default branch covers Invitations and any value outside the enum; for example
        /// (FilterTypeEnum)7 gets the invitations.
        /// </summary>
        private CachedMethod<IList<Domain.Models.Appointment.Appointment>> GetAppointments(FilterTypeEnum filter)
        {
            switch (filter)
            {
                case FilterTypeEnum.Accepted:
                    return _appointmentService.GetAcceptedAppointments();
                case FilterTypeEnum.Confirmed:
                    return _appointmentService.GetConfirmedAppointments();
                case FilterTypeEnum.InProgress:
                    return _appointmentService.GetInProgressAppointments();
                default:
                    return _appointmentService.GetInvitationAppointments();
            }
        }

        private void UpdatesServiceOnScheduledCallQuantityChanged(object sender, EventArgs e)
        {
            // The reload runs on the main thread because it changes the bound Appointments list.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await LoadFromServer();
                // Runs only after LoadFromServer completes, since the lambda awaits it first.
                ValidationHelper.CheckOrShowError();
            });
        }
    }
}
