/*
 * Loads appointments that have expenses one page at a time and exposes them as a bindable list.
 * Load clears the paging state and asks for the first page, and LoadNextItems then requests each
 * following page until HasMorePages turns false. Each request sends the current filter flags, a
 * fixed page size of 20 and the URL-encoded search text. The paging counters are shared state
 * between the two methods. They are written under _dataLock, while _loadingLock lets only one
 * request run at a time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.Expenses
{
    public class AllExpensesViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Both locks are static, so every instance of this view model shares them. _dataLock
        /// guards the paging counters and the list, and _loadingLock guards the check-and-set of
        /// Loading.
        /// </summary>
        private static readonly object _dataLock = new object();
        private static readonly object _loadingLock = new object();
        private const int PageSize = 20;
        private readonly IExpenseService _expenseService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly ICompanySettingsService _companySettingsService;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        private int _pageIndex;
        /// <summary>
        /// -1 marks the totals as not yet known. Because HasMorePages reports an empty result only
        /// when _totalItems is exactly 0, the unloaded state still allows the first request.
        /// </summary>
        private int _totalItems = -1;
        private int _totalPages = -1;
        public ExpenseFilterEnum ExpenseFilter { get; private set; }

        /// <summary>
        /// Sets or clears only the WithExpenses bit and leaves any other bit of ExpenseFilter
        /// unchanged. This flag and WithoutExpenses can both be true at once, and the combined
        /// value is sent with the next request.
        /// </summary>
        public bool WithExpenses
        {
            get { return (ExpenseFilter & ExpenseFilterEnum.WithExpenses) == ExpenseFilterEnum.WithExpenses; }
            set
            {
                if (value)
                {
                    ExpenseFilter |= ExpenseFilterEnum.WithExpenses;
                }
                else
                {
                    ExpenseFilter &= ~ExpenseFilterEnum.WithExpenses;
                }
            }
        }

        /// <summary>
        /// Works like WithExpenses but for the WithoutExpenses bit. Pages already in the list are
        /// not refetched, so a change shows only after the next Load.
        /// </summary>
        public bool WithoutExpenses
        {
            get { return (ExpenseFilter & ExpenseFilterEnum.WithoutExpenses) == ExpenseFilterEnum.WithoutExpenses; }
            set
            {
                if (value)
                {
                    ExpenseFilter |= ExpenseFilterEnum.WithoutExpenses;
                }
                else
                {
                    ExpenseFilter &= ~ExpenseFilterEnum.WithoutExpenses;
                }
            }
        }

        /// <summary>
        /// Before the first page _pageIndex is 0, so this is true. After page 1 of 3 it is true
        /// because 1 &lt; 3, and after page 3 of 3 it is false. A response with TotalItems 0 makes
        /// it false whatever the page numbers are.
        /// </summary>
        public bool HasMorePages =>
            (_pageIndex == 0 || _pageIndex < _totalPages) && _totalItems != 0;

        public string SearchString { get; set; } = string.Empty;

        public bool Loading { get; private set; }

        public NotifiableList<AppointmentWithExpensesModel> AppointmentsWithExpenses { get; } =
            new NotifiableList<AppointmentWithExpensesModel>();

        public AllExpensesViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            IExpenseService expenseService,
            IDateTimeProvider dateTimeProvider,
            IImageStoreInfoService imageStoreInfoService,
            ICompanySettingsService companySettingsService,
            ICultureInfoProvider cultureInfoProvider
        ) : base(
            callFlowService,
            validationContainer,
            dialogs,
            userService,
            updatesService,
            processStorage,
            appCallStateManager,
            connectionController,
            userServiceAuthController
        )
        {
            _expenseService = expenseService;
            _dateTimeProvider = dateTimeProvider;
            _imageStoreInfoService = imageStoreInfoService;
            _companySettingsService = companySettingsService;
            _cultureInfoProvider = cultureInfoProvider;
        }

        public override async Task Load()
        {
            await base.Load();

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            // The counters go back to their unloaded values, so HasMorePages is true again and the
            // next request fetches page 1. If a request is already running, the reset still
            // happens but the LoadNextItems call below returns at the Loading check.
            lock (_dataLock)
            {
                _pageIndex = 0;
                _totalPages = -1;
                _totalItems = -1;
            }

            await LoadNextItems();
        }

        public async Task LoadNextItems()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            if (!HasMorePages)
                return;

            lock (_loadingLock)
            {
                // The check and the set happen together under the lock, so a second caller sees
                // Loading already true and returns without sending a duplicate request.
                if (Loading)
                    return;
                Loading = true;
            }

            ValidationContainer.Clear();

            // Pages are 1-based, so the request is for the page after the last one received.
            // UrlEncode turns characters such as spaces into URL-safe form, so "a b" is sent as
            // "a+b".
            var result = await _expenseService.GetAppointmentsWithExpenses(ExpenseFilter, PageSize, _pageIndex + 1,
                HttpUtility.UrlEncode(SearchString));
            if (result != null)
            {
                // Using data in a Dto
                lock (_dataLock)
                {
                    // The counters come from the response rather than from local arithmetic.
                    // HasMorePages therefore follows whatever page index and totals the service
                    // reports.
                    _totalItems = result.TotalItems;
                    _totalPages = result.TotalPages;
                    _pageIndex = result.PageIndex;

                    if (result?.Items != null)
                    {
                        // Page 1 replaces the whole list, which clears results from an earlier
                        // filter or search. Any later page is appended after what is already
                        // shown.
                        if (_pageIndex == 1)
                        {
                            AppointmentsWithExpenses.Reset(result.Items
                                .Select(x => new AppointmentWithExpensesModel(x, _dateTimeProvider,
                                    _imageStoreInfoService,
                                    _companySettingsService, _cultureInfoProvider)));
                        }
                        else
                        {
                            AppointmentsWithExpenses.AddRange(result.Items
                                .Select(x => new AppointmentWithExpensesModel(x, _dateTimeProvider,
                                    _imageStoreInfoService,
                                    _companySettingsService, _cultureInfoProvider)));
                        }
                    }
                }

                // Raised only when a response arrived. When the result is null, the counters and
                // the list stay as they were.
                OnPropertyChanged(nameof(HasMorePages));
            }

            // This runs whether or not a result came back, so the next call to LoadNextItems can
            // request a page again.
            Loading = false;
        }
    }
}
