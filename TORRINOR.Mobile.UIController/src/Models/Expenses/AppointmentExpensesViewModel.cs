/*
 * Loads the expenses of the appointment whose id is set in AppointmentId and exposes them along
 * with the appointment's edit permission, distance settings and a formatted total. Load performs
 * one request, and _loadingLock keeps overlapping calls from starting a second one. Every field
 * from the response is written under _dataLock. The currency symbol and number format are read
 * once in the constructor, so each later total uses the same formatting.
 */
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Models.Expenses
{
    public class AppointmentExpensesViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Unlike the locks in the paged list view models, these locks belong to the instance, so
        /// separate instances do not block each other.
        /// </summary>
        private readonly object _dataLock = new object();
        private readonly object _loadingLock = new object();
        private readonly ICompanySettingsService _companySettingsService;
        private readonly IExpenseService _expenseService;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly IDictionaryService _dictionaryService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        private readonly string _currencySymbol;
        private readonly System.Globalization.NumberFormatInfo _numberFormatInfo;
        private bool _loading;

        /// <summary>
        /// Must be set before Load, because it is the only input to the request.
        /// </summary>
        public int AppointmentId { get; set; }

        public long AccountUniqueId { get; private set; }

        public bool CanEditExpenses { get; private set; }

        public bool DistanceRuleConfigured { get; private set; }

        public decimal? InterpreterDistance { get; private set; }

        public string AppointmentIdFormatted => $"APPOINTMENT# {AccountUniqueId}";

        public List<ExpenseModel> Expenses { get; } = new List<ExpenseModel>();

        /// <summary>
        /// Summed again on each read, so it always follows the current contents of Expenses. An
        /// empty list gives 0.
        /// </summary>
        public decimal TotalAmount => Expenses.Sum(x => x.Amount);

        /// <summary>
        /// "F" uses the decimal-digit count from _numberFormatInfo. With symbol "$" and two digits,
        /// a total of 12.5 becomes "$12.50". When no currency settings were returned the symbol is
        /// null, and concatenation leaves only "12.50".
        /// </summary>
        public string TotalAmountFormatted => _currencySymbol + TotalAmount.ToString("F", _numberFormatInfo);

        public AppointmentExpensesViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            ICompanySettingsService companySettingsService,
            IExpenseService expenseService,
            IImageStoreInfoService imageStoreInfoService,
            IDictionaryService dictionaryService,
            IDateTimeProvider dateTimeProvider,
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
            _companySettingsService = companySettingsService;
            // Read once here. A later change to the company's currency settings is not reflected
            // until a new instance is created.
            _currencySymbol = companySettingsService.GetCurrencySettings()?.Symbol;
            _expenseService = expenseService;
            _imageStoreInfoService = imageStoreInfoService;
            _dictionaryService = dictionaryService;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
            _numberFormatInfo = cultureInfoProvider.GetNumberFormatInfo();
        }

        public override async Task Load()
        {
            await base.Load();

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            // The flag is tested and set together under the lock, so a second Load that arrives
            // mid-request returns at once instead of sending another request.
            lock (_loadingLock)
            {
                if (_loading)
                    return;
                _loading = true;
            }

            ValidationContainer.Clear();

            // A null result leaves every property and the Expenses list exactly as the previous
            // load left them.
            var result = await _expenseService.GetAppointmentExpenses(AppointmentId);
            if (result != null)
            {
                // Using data in a Dto
                lock (_dataLock)
                {
                    AccountUniqueId = result.AccountUniqueId;
                    CanEditExpenses = result.CanEditExpenses;
                    DistanceRuleConfigured = result.DistanceRuleConfigured;
                    InterpreterDistance = result.InterpreterDistance;
                    // The list is cleared before refilling, so a response with a null Expenses
                    // collection results in an empty list and a total of 0.
                    Expenses.Clear();
                    if (result.Expenses != null)
                    {
                        Expenses.AddRange(result.Expenses.Select(x => new ExpenseModel(x, _imageStoreInfoService,
                            _companySettingsService, _dictionaryService, _dateTimeProvider, _cultureInfoProvider)));
                    }
                }
            }

            // The flag is cleared even when the result was null, so Load can run again.
            _loading = false;
        }
    }
}
