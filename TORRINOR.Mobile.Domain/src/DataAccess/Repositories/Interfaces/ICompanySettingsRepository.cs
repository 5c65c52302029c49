/*
 * Int-keyed repository of company settings that adds accessors taking no key, one for the settings
 * record and one for its currency settings.
 */
using TORRINOR.Mobile.Domain.Models.CompanySettings;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface ICompanySettingsRepository : IRepository<int, CompanySettingsModel>
    {
        CompanySettingsModel GetOrCreate();
        CurrencyModel GetOrCreateCurrencySettings();
    }
}
