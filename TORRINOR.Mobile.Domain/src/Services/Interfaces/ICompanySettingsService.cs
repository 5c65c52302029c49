/*
 * Contract that holds currency and distance settings. The getters are synchronous, the three
 * Update methods are async, and Clear takes no arguments.
 */
using TORRINOR.Mobile.Domain.Models.CompanySettings;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ICompanySettingsService
    {
        CurrencyModel GetCurrencySettings();
        DistanceModel GetDistanceSettings();

        Task Update();
        Task UpdateCurrencySettings();
        Task UpdateDistanceSettings();
        void Clear();
    }
}
