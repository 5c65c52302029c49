/*
 * Backs a screen that shows, creates, edits and deletes one expense of an appointment. Load either
 * fetches the expense from the expense service when ExpenseId is set, or seeds a new expense from
 * the current user and the interpreter distance, and then picks the offered categories. The
 * visibility and enabled properties decide whether a distance-calculated category takes a distance
 * or an amount, and Save validates against those same properties before it builds the save DTO.
 * After a save, the server response is copied back, then a pending receipt removal and a pending
 * receipt upload run in that order, each going ahead only while ValidationContainer stays empty.
 */
using TORRINOR.Mobile.Domain.Api.Base;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.Expenses
{
    /// <summary>
    /// Holds the editable state of one expense; the fields are written both by the UI and by
    /// SetExpenseDetails, which copies server data in under _dataLock.
    /// </summary>
    public class ExpenseViewModel : CallStateViewModelBase
    {
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly IExpenseService _expenseService;
        private readonly IDictionaryService _dictionaryService;
        /// <summary>
        /// Culture-specific number format from the culture provider, used by AmountFormatted and
        /// DistanceFormatted.
        /// </summary>
        private readonly NumberFormatInfo _numberFormatInfo;
        /// <summary>
        /// Set and tested under _loadingLock, so only one Load runs its body at a time.
        /// </summary>
        private bool _loading;
        public int AppointmentId { get; set; }
        public int? ExpenseId { get; set; }
        public bool CanEditExpenses { get; set; }
        public bool DistanceRuleConfigured { get; set; }
        /// <summary>
        /// Becomes Distance for a new expense in Load, but only while Distance has no value.
        /// </summary>
        public decimal? InterpreterDistance { get; set; }

        public string CurrencySymbol { get; }
        public string DistanceSymbol { get; }

        public int? CreatedByUserAccountId { get; private set; }
        public bool AutoCalculated { get; private set; }
        public string CreatedByUserAccountFullName { get; private set; }
        public string CreatedByUserAccountImageKey { get; private set; }
        /// <summary>
        /// Receipt key from the server; ReceiptImageUrl returns null while it is null or empty.
        /// </summary>
        public string ReceiptImagerKey { get; private set; }

        public string Vendor { get; set; }
        public ExpenseCategoryModel Category { get; private set; }
        public IList<ExpenseCategoryModel> Categories { get; private set; } = new List<ExpenseCategoryModel>();
        public decimal? Amount { get; set; }
        /// <summary>
        /// "F" is fixed-point with the format's default decimal digits, so 12.5 with two decimal
        /// digits shows as "12.50", using the culture's decimal separator; a null Amount gives
        /// null.
        /// </summary>
        public string AmountFormatted => Amount?.ToString("F", _numberFormatInfo);
        public decimal? Distance { get; set; }
        public string DistanceFormatted => Distance?.ToString("F", _numberFormatInfo);
        public string Note { get; set; }
        public bool HasReceipt { get; private set; }

        public string Description { get; private set; }
        public bool IsNotBillable { get; private set; }
        public DistanceRuleTypeEnum? DistanceRuleType { get; private set; }
        public bool DistanceCalculatedByAmount { get; private set; }
        public bool? RoundTrip { get; private set; }

        /// <summary>
        /// Path of a picture chosen on the device but not yet sent; Save uploads it after the
        /// expense is saved and then clears it.
        /// </summary>
        public string ReceiptLocalPicturePath { get; set; }
        /// <summary>
        /// Marks the already uploaded receipt for deletion on the next Save; Load resets it to
        /// false.
        /// </summary>
        public bool ShouldRemoveUploadedPicture { get; set; }

        /// <summary>
        /// Keeps the seeding block in Load and SetExpenseDetails from interleaving their writes.
        /// </summary>
        private readonly object _dataLock = new object();
        private readonly object _loadingLock = new object();

        public ExpenseViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            IImageStoreInfoService imageStoreInfoService,
            IExpenseService expenseService,
            IDictionaryService dictionaryService,
            ICompanySettingsService companySettingsService,
            ICultureInfoProvider cultureInfoProvider)
            : base(
                callFlowService,
                validationContainer,
                dialogs,
                userService,
                updatesService,
                processStorage,
                appCallStateManager,
                connectionController,
                userServiceAuthController)
        {
            CurrencySymbol = companySettingsService.GetCurrencySettings()?.Symbol;
            // The symbol is the text form of the distance settings value.
            DistanceSymbol = companySettingsService.GetDistanceSettings().ToString();
            _imageStoreInfoService = imageStoreInfoService;
            _expenseService = expenseService;
            _dictionaryService = dictionaryService;
            _numberFormatInfo = cultureInfoProvider.GetNumberFormatInfo();
        }

        public override async Task Load()
        {
            await base.Load();

            // Returns silently without any validation message while logged out or offline.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Guards against overlapping loads; a second call while one is running returns at
            // once. The flag is cleared without the lock at the end, also when the service
            // throws.
            lock (_loadingLock)
            {
                if (_loading) return;
                _loading = true;
            }

            try
            {
            
            if (ExpenseId.HasValue)
            {
                // Clears earlier messages before the fetch; a null result leaves the current
                // fields as they are.
                ValidationContainer.Clear();
                var expenseDetails = await _expenseService.GetAppointmentExpenseDetails(ExpenseId.Value);
                if (expenseDetails != null)
                {
                    SetExpenseDetails(expenseDetails);
                }
            }
            else
            {
                lock (_dataLock)
                {
                    // Only empty values are filled, so calling Load again on a new expense keeps
                    // what is already set.
                    if (CreatedByUserAccountFullName == null)
                    {
                        CreatedByUserAccountFullName = UserService.CurrentUser.FullName;
                    }

                    if (CreatedByUserAccountImageKey == null)
                    {
                        CreatedByUserAccountImageKey = UserService.CurrentUser.ImageKey;
                    }

                    // With no category chosen yet, the amount-instead-of-distance mode is reset.
                    if (Category == null)
                    {
                        DistanceCalculatedByAmount = false;
                    }

                    if (!Distance.HasValue)
                    {
                        Distance = InterpreterDistance;
                    }
                }
            }
            
            ShouldRemoveUploadedPicture = false;

            // When no distance rule is configured, distance-calculated categories are left out of
            // the list.
            Categories = DistanceRuleConfigured
                ? _dictionaryService.GetExpenseCategories()
                : _dictionaryService.GetExpenseCategories().Where(x => !x.DistanceCalculated).ToList();
            }
            finally
            {
                _loading = false;
            }
        }

        public bool CategoryIsEnabled => CanEdit && !AutoCalculated;
        public bool DistanceRuleTypeIsEnabled => CanEdit && !AutoCalculated;
        /// <summary>
        /// The distance field shows only for a distance-calculated category whose amount is not
        /// entered directly.
        /// </summary>
        public bool DistanceIsVisible => Category?.DistanceCalculated == true && !DistanceCalculatedByAmount;
        public bool DistanceIsEnabled => CanEdit && !AutoCalculated;
        /// <summary>
        /// A saved expense with a non-zero amount keeps the amount visible; for example ExpenseId
        /// 5, a distance category, Amount 12.40 and DistanceCalculatedByAmount false shows the
        /// amount, but read-only, because AmountIsEnabled is false.
        /// </summary>
        public bool AmountIsVisible => Category == null || (Category?.DistanceCalculated != true || DistanceCalculatedByAmount || (Amount.HasValue && Amount != 0 && ExpenseId != null));
        public bool AmountIsEnabled => CanEdit && !AutoCalculated && (Category == null || (Category?.DistanceCalculated != true || DistanceCalculatedByAmount));
        public bool HasReceiptToUpload => !string.IsNullOrEmpty(ReceiptLocalPicturePath);
        public bool DistanceRuleSelectorIsVisible => Category?.DistanceCalculated ?? false;

        public bool CanEdit => CanEditExpenses;
        /// <summary>
        /// Only a saved expense, one with an ExpenseId, can be deleted.
        /// </summary>
        public bool CanDelete => ExpenseId != null && CanEditExpenses;

        public ImageUrl CreatedByUserAccountImageUrl(int requestedSize = 64) => string.IsNullOrEmpty(CreatedByUserAccountImageKey)
            ? null
            : new ImageUrl(CreatedByUserAccountImageKey, requestedSize, _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));

        /// <summary>
        /// Takes a nullable size because DownloadFile asks for the full image with null.
        /// </summary>
        public ImageUrl ReceiptImageUrl(int? requestedSize = 64) => string.IsNullOrEmpty(ReceiptImagerKey)
            ? null
            : new ImageUrl(ReceiptImagerKey, requestedSize, _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ExpenseReceipt));

        public void SelectCategory(int id)
        {
            // Searches the full category list from the dictionary, not the filtered Categories.
            Category = _dictionaryService.GetExpenseCategories().FirstOrDefault(x => x.Id == id);

            if (Category.DistanceCalculated)
            {
                // Choosing a distance category defaults to the distance-as-rate rule and clears the amount;
                // choosing any other category clears the distance, so a stale value from the
                // previous category is not saved.
                DistanceRuleType = DistanceRuleTypeEnum.DistanceAsRate;
                Amount = null;
            }
            else
            {
                DistanceRuleType = null;
                Distance = null;
            }
        }
        
        /// <summary>
        /// Switches a distance-calculated category between entering a distance and entering the
        /// amount directly; this changes DistanceIsVisible, AmountIsVisible and what Save sends.
        /// </summary>
        public void SetDistanceCalculatedByAmount(bool value)
        {
            DistanceCalculatedByAmount = value;
        }

        public async Task<RestServiceBase.FileContentModel> DownloadFile()
        {
            RestServiceBase.FileContentModel file = null;

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return file;
            }
            // A receipt can only be fetched for a saved expense that has one; otherwise a message
            // is added and null is returned.
            if (ExpenseId == null || !HasReceipt)
            {
                ValidationContainer.Add(new ValidationMessage("DownloadFile", "Can not download this file."));
                return file;
            }

            await StartUIBlockingProcessIfNeeded(nameof(ExpenseViewModel) + "." + nameof(DownloadFile), async () =>
           {
               ValidationContainer.Clear();
               // Downloads through the receipt URL when the key yields one, and otherwise by
               // expense id.
               var downloadLink = ReceiptImageUrl(null)?.ToString();
               if (string.IsNullOrEmpty(downloadLink))
                   file = await _expenseService.DownloadExpenseFile(ExpenseId.Value);
               else
                   file = await _expenseService.DownloadExpenseFile(downloadLink);
           });

            return file;
        }
        
        public async Task Save()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }
            
            await StartUIBlockingProcessIfNeeded(nameof(ExpenseViewModel) + "." + nameof(Save), async () =>
            {
                ValidationContainer.Clear();
                
                // The checks form an else-if chain, so only the first failing rule is reported.
                if (Category == null)
                {
                    ValidationContainer.Add(new ValidationMessage(nameof(Category), "Category is required."));
                }
                else if ((DistanceIsVisible && (Distance == null || Distance == 0)))
                {
                    ValidationContainer.Add(new ValidationMessage(nameof(Distance), "Distance is required."));
                }
                else if (AmountIsVisible && AmountIsEnabled && (Amount == null || Amount == 0))
                {
                    ValidationContainer.Add(new ValidationMessage(nameof(Amount), "Amount is required."));
                }

                if (!ValidationContainer.IsEmpty)
                {
                    return;
                }

                var expenseDTO = new AppointmentSaveExpenseDTO
                {
                    Id = ExpenseId,
                    AppointmentId = AppointmentId,
                    InterpreterAccountId = UserService.CurrentUser.UserAccountId,
                    CategoryId = Category.Id,
                    Amount = !Category.DistanceCalculated || DistanceCalculatedByAmount
                        ? (Amount ?? 0)
                        : 0,
                    Note = Note,
                    HasReceipt = HasReceipt,
                    Description = Description,
                    Vendor = Vendor,
                    Distance = !Category.DistanceCalculated || DistanceCalculatedByAmount
                        ? null
                        : Distance,
                    IsNotBillable = IsNotBillable
                };

                var response = await _expenseService.SaveExpense(expenseDTO);

                // Continues only while the container is still empty after the save call.
                if (ValidationContainer.IsEmpty)
                {
                    // Copying the response back sets ExpenseId for a new expense, and the receipt
                    // calls below need that value.
                    SetExpenseDetails(response);

                    // The old receipt is removed before any new upload, so replacing a receipt
                    // deletes it first and then sends the new one.
                    if (ShouldRemoveUploadedPicture && HasReceipt)
                    {
                        await _expenseService.DeleteExpenseFile(ExpenseId.Value);
                        if (ValidationContainer.IsEmpty)
                        {
                            HasReceipt = false;
                            ReceiptImagerKey = null;
                            ShouldRemoveUploadedPicture = false;
                        }
                    }
                    if (ValidationContainer.IsEmpty && HasReceiptToUpload)
                    {
                        await _expenseService.UploadExpenseFile(ExpenseId.Value, ReceiptLocalPicturePath);
                        if (ValidationContainer.IsEmpty)
                        {
                            HasReceipt = true;
                            ReceiptLocalPicturePath = null;

                            // Reloads from the server so that ReceiptImagerKey points at the
                            // receipt just uploaded.
                            await Load();
                        }
                    }
                }
            });
        }

        public async Task Delete()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            if (ExpenseId == null)
            {
                ValidationContainer.Add(new ValidationMessage(
                    "Delete",
                    "Can not delete this expense."));
                return;
            }

            await StartUIBlockingProcessIfNeeded(nameof(ExpenseViewModel) + "." + nameof(Delete), async () =>
            {
                ValidationContainer.Clear();
                await _expenseService.DeleteExpense(ExpenseId.Value);
                if (ValidationContainer.IsEmpty)
                {
                    // Only the pending local picture is cleared; the other fields keep the deleted
                    // expense's values.
                    ReceiptLocalPicturePath = null;
                }
            });
        }

        /// <summary>
        /// Overwrites every field from the server DTO under _dataLock, so Load's seeding block
        /// cannot interleave with it.
        /// </summary>
        private void SetExpenseDetails(AppointmentExpenseDetailsDTO data)
        {
            lock (_dataLock)
            {
                ExpenseId = data.Id;
                AppointmentId = data.AppointmentId;
                AutoCalculated = data.AutoCalculated;
                CreatedByUserAccountId = data.CreatedByUserAccountId;
                // Auto-calculated expenses show a fixed creator label instead of a user name.
                CreatedByUserAccountFullName = data.AutoCalculated ? "System Generated" : data.CreatedByUserAccountFullName;
                CreatedByUserAccountImageKey = data.CreatedByUserAccountImageKey;
                ReceiptImagerKey = data.ReceiptImageKey;
                RoundTrip = data.RoundTrip;
                Vendor = data.Vendor;
                Category = new ExpenseCategoryModel(data.Category);
                // Casts the numeric rule id to the enum; a null id stays null.
                DistanceRuleType = (DistanceRuleTypeEnum?)data.DistanceRuleTypeId;
                Amount = data.Amount;
                Distance = data.Distance;
                Note = data.Note;
                HasReceipt = data.HasReceipt;
                Description = data.Description;
                IsNotBillable = data.IsNotBillable;
                DistanceRuleConfigured = data.DistanceRuleConfigured;
                // Chooses amount mode when the category is not distance-calculated or no distance
                // is stored: Distance 0 or null gives true, Distance 12 on a distance category
                // gives false; with a null category the first test is false, so only the distance
                // decides.
                DistanceCalculatedByAmount = data.Category?.DistanceCalculated == false || (Distance == null || Distance == 0);
            }
        }
    }
}
