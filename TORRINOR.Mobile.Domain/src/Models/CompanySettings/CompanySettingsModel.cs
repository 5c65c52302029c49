/*
 * Company currency and distance settings, defaulting to new CurrencyModel and DistanceModel
 * instances; Id has no setter, so it stays 0.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.CompanySettings
{
    public class CompanySettingsModel : IEntity<int>
    {
        public int Id { get; }

        public CurrencyModel Currency { get; set; } = new CurrencyModel();

        public DistanceModel Distance { get; set; } = new DistanceModel();
    }
}
