using System;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment
{
    /// <summary>
    /// Paged list of the appointments that need an action (time confirmation, signature) or are completed.
    /// </summary>
    public class CompletedAppointmentsViewModel : NorlaroViewModelBase
    {
        /// <summary>
        /// The value is the tab index, so the order must follow the tabs.
        /// </summary>
        public enum FilterTypeEnum
        {
            ActionRequired = 0,
            Completed = 1
        }

        private const int PageSize = 20;

        private readonly object _dataLock = new object();
        private readonly object _loadingLock = new object();
        private readonly IAppointmentService _appointmentService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;
        private readonly IUpdatesService _updatesService;

        private FilterTypeEnum _filterType;
        private int _pageIndex;
        private int _totalItems = -1;
        private int _totalPages = -1;
        private bool _loading;

        /// <summary>
        /// A new filter starts again from the first page; the caller then calls Load.
        /// </summary>
        public FilterTypeEnum FilterType
        {
            get => _filterType;
            set
            {
                if (_filterType == value)
                {
                    return;
                }

                _filterType = value;
                ResetPaging();
                Appointments.Clear();
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasMorePages));
            }
        }

        /// <summary>
        /// Page 0 means nothing has loaded yet, and a total of 0 ends paging.
        /// </summary>
        public bool HasMorePages =>
            (_pageIndex == 0 || _pageIndex < _totalPages) && _totalItems != 0;

        public NotifiableList<AppointmentItemModel> Appointments { get; } = new NotifiableList<AppointmentItemModel>();

        public CompletedAppointmentsViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IDateTimeProvider dateTimeProvider,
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
        /// Loads the first page of the current filter again.
        /// </summary>
        public override async Task Load()
        {
            await base.Load();

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            ResetPaging();

            await LoadNextItems();
        }

        public async Task LoadNextItems()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            if (!HasMorePages)
            {
                return;
            }

            // Only one fetch runs at a time; a call meanwhile returns at once.
            lock (_loadingLock)
            {
                if (_loading)
                {
                    return;
                }

                _loading = true;
            }

            ValidationContainer.Clear();

            var filter = FilterType;
            // Pages are 1-based on the server, so the next page is the current index plus one.
            var result = filter == FilterTypeEnum.ActionRequired
                ? await _appointmentService.GetActionRequiredAppointments(PageSize, _pageIndex + 1)
                : await _appointmentService.GetPastAppointments(PageSize, _pageIndex + 1);

            // The filter changed during the fetch: this page belongs to the old one, so the new
            // filter's first page is fetched instead.
            if (filter != FilterType)
            {
                _loading = false;
                ResetPaging();
                await LoadNextItems();
                return;
            }

            if (result != null)
            {
                lock (_dataLock)
                {
                    _totalItems = result.TotalItems;
                    _totalPages = result.TotalPages;
                    _pageIndex = result.PageIndex;

                    if (result.Items != null)
                    {
                        var items = result.Items.Select(x => new AppointmentItemModel(x, _dateTimeProvider, _cultureInfoProvider));
                        // Page 1 replaces the list; later pages are appended.
                        if (_pageIndex == 1)
                        {
                            Appointments.Reset(items);
                        }
                        else
                        {
                            Appointments.AddRange(items);
                        }
                    }
                }

                OnPropertyChanged(nameof(HasMorePages));
            }

            _loading = false;
        }

        public override void Destroy()
        {
            _updatesService.ScheduledCallQuantityChanged -= UpdatesServiceOnScheduledCallQuantityChanged;

            base.Destroy();
        }

        private void ResetPaging()
        {
            lock (_dataLock)
            {
                _pageIndex = 0;
                _totalPages = -1;
                _totalItems = -1;
            }
        }

        private void UpdatesServiceOnScheduledCallQuantityChanged(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Load();
                ValidationHelper.CheckOrShowError();
            });
        }
    }
}
