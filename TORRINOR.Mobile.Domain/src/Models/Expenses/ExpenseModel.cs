/*
 * Turns one appointment expense from the API into display-ready values. The constructor converts
 * the creation time to local time and resolves the category through the dictionary service. It
 * also captures the currency symbol, number format and month-day pattern once. The formatted
 * properties and the two image methods read only that captured state.
 */
using System;
using System.Globalization;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Expenses
{
    public class ExpenseModel
    {
        private string _currencySymbol;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly NumberFormatInfo _numberFormatInfo;

        public int Id { get; }
        public DateTime CreatedDate { get; }
        public int CategoryId { get; }
        public ExpenseCategoryModel Category { get; }
        public decimal Amount { get; }
        public decimal? Distance { get; }
        public string Vendor { get; }
        public string Note { get; }
        public int? CreatedByUserAccountId { get; }
        public string CreatedByUserAccountFullName { get; }
        public string CreatedByUserAccountImageKey { get; }
        public string ReceiptImageKey { get; }

        /// <summary>
        /// A vendor gives "Category - Vendor", for example "Parking - City Lot"; an empty vendor
        /// gives just "Parking". A missing category leaves its part null.
        /// </summary>
        public string TitleFormatted => string.IsNullOrEmpty(Vendor) ? Category?.Name : $"{Category?.Name} - {Vendor}";
        public string AmountFormatted => _currencySymbol + Amount.ToString("F", _numberFormatInfo);
        public string CreatedDateFormatted { get; }

        public ExpenseModel(AppointmentExpenseDTO dto,
                            IImageStoreInfoService imageStoreInfoService,
                            ICompanySettingsService companySettingsService,
                            IDictionaryService dictionaryService,
                            IDateTimeProvider dateTimeProvider,
                            ICultureInfoProvider cultureInfoProvider)
        {
            Id = dto.Id;
            // The date is converted from UTC to local here, so CreatedDate and
            // CreatedDateFormatted both show local time.
            CreatedDate = dateTimeProvider.UtcToLocal(dto.CreatedDate);
            CategoryId = dto.CategoryId;
            // The category comes from the dictionary service by id rather than from the DTO, so
            // TitleFormatted tolerates a null result.
            Category = dictionaryService.GetExpenseCategoryFor(CategoryId);
            Amount = dto.Amount;
            Distance = dto.Distance;
            Vendor = dto.Vendor;
            Note = dto.Note;
            CreatedByUserAccountId = dto.CreatedByUserAccountId;
            CreatedByUserAccountFullName = dto.CreatedByUserAccountFullName;
            CreatedByUserAccountImageKey = dto.CreatedByUserAccountImageKey;
            ReceiptImageKey = dto.ReceiptImageKey;

            _currencySymbol = companySettingsService.GetCurrencySettings()?.Symbol;
            _imageStoreInfoService = imageStoreInfoService;
            _numberFormatInfo = cultureInfoProvider.GetNumberFormatInfo();
            // MonthDayPattern gives the culture's month and day with no year or time, and the text
            // is fixed at construction.
            CreatedDateFormatted = CreatedDate.ToString(cultureInfoProvider.GetDateTimeFormatInfo().MonthDayPattern);
        }

        /// <summary>
        /// Returns null instead of an ImageUrl when there is no key, so callers must check before
        /// use.
        /// </summary>
        public ImageUrl CreatedByUserImageUrl(int requestedSize = 64)
        {
            if (string.IsNullOrEmpty(CreatedByUserAccountImageKey))
                return null;

            return new ImageUrl(CreatedByUserAccountImageKey,
                                requestedSize,
                                _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));
        }

        /// <summary>
        /// Receipts resolve against the ExpenseReceipt store info, while user pictures use
        /// ProfileImage.
        /// </summary>
        public ImageUrl ReceiptImageUrl(int requestedSize = 64)
        {
            if (string.IsNullOrEmpty(ReceiptImageKey))
                return null;

            return new ImageUrl(ReceiptImageKey,
                                requestedSize,
                                _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ExpenseReceipt));
        }
    }
}
