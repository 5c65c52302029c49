/*
 * Currency entity that defaults to US dollars with the "$" symbol; ToString returns only the
 * symbol, so a default instance prints "$".
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
namespace TORRINOR.Mobile.Domain.Models.CompanySettings
{
    public class CurrencyModel : IEntity<int>
    {
        public int Id { get; set; } = 20;
        public string Code { get; set; } = "USD";
        public string Name { get; set; } = "United States Dollar";
        public string Symbol { get; set; } = "$";

        public override string ToString()
        {
            return Symbol;
        }
    }
}
