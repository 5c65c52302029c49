/*
 * Wraps one appointment's expense summary from the API into values ready for display. The
 * constructor copies the DTO fields and builds the date/duration helper. It also captures the
 * currency symbol and number format once from the injected services, so later changes to those
 * settings don't reach this instance. The formatted properties and CompanyImageUrl then read only
 * that captured state.
 */
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Expenses
{
    public class AppointmentWithExpensesModel
    {
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly string _currencySymbol;
        private readonly System.Globalization.NumberFormatInfo _numberFormatInfo;
        
        public int AppointmentId { get; }
        public string AccountUniqueId { get; }
        /// <summary>
        /// Built from AccountUniqueId rather than the numeric AppointmentId; for example "A12"
        /// gives "APPOINTMENT# A12".
        /// </summary>
        public string AppointmentIdFormatted => "APPOINTMENT# " + AccountUniqueId;

        public AppointmentDateAndDuration DateAndDuration { get; }

        public string CompanyImageKey { get; }
        public string CompanyName { get; }
        
        public decimal TotalAmount { get; }
        public int ExpensesCount { get; }

        /// <summary>
        /// Only a count of exactly 1 uses the singular, so 0 gives "0 Expenses" and 1 gives "1
        /// Expense".
        /// </summary>
        public string ExpensesCountFormatted => ExpensesCount != 1 ? $"{ExpensesCount} Expenses" : $"{ExpensesCount} Expense";

        /// <summary>
        /// "F" formats with the culture's NumberDecimalDigits and separator; for example 12.5 with
        /// two digits and "." gives "12.50", which becomes "$12.50" with symbol "$". A null symbol
        /// concatenates as empty text.
        /// </summary>
        public string TotalAmountFormatted => _currencySymbol + TotalAmount.ToString("F", _numberFormatInfo);

        public AppointmentWithExpensesModel(AppointmentWithExpensesDTO appointmentWithExpensesDTO,
                                            IDateTimeProvider dateTimeProvider,
                                            IImageStoreInfoService imageStoreInfoService,
                                            ICompanySettingsService companySettingsService,
                                            ICultureInfoProvider cultureInfoProvider)
        {
            AppointmentId = appointmentWithExpensesDTO.AppointmentId;
            AccountUniqueId = appointmentWithExpensesDTO.AccountUniqueId;

            // The start time and duration go to AppointmentDateAndDuration together with the same
            // time and culture providers, so that helper formats the dates.
            DateAndDuration = new AppointmentDateAndDuration(appointmentWithExpensesDTO.StartTime,
                                                             appointmentWithExpensesDTO.Duration,
                                                             dateTimeProvider,
                                                             cultureInfoProvider);
            
            CompanyName = appointmentWithExpensesDTO.CompanyName;
            TotalAmount = appointmentWithExpensesDTO.TotalAmount;
            ExpensesCount = appointmentWithExpensesDTO.ExpensesCount;
            CompanyImageKey = appointmentWithExpensesDTO.CompanyImageKey;
            
            _imageStoreInfoService = imageStoreInfoService;
            // Uses the settings object's Symbol, as ExpenseModel does; a null settings object
            // gives no symbol.
            _currencySymbol = companySettingsService.GetCurrencySettings()?.Symbol;
            _numberFormatInfo = cultureInfoProvider.GetNumberFormatInfo();
        }

        /// <summary>
        /// Unlike ExpenseModel, this builds an ImageUrl even when CompanyImageKey is empty; that
        /// ImageUrl's ToString then returns null.
        /// </summary>
        public ImageUrl CompanyImageUrl(int requestedSize = 64)
        {
            return new ImageUrl(CompanyImageKey,
                                requestedSize,
                                _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));
        }
    }
}
