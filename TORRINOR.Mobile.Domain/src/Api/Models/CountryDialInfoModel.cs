namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// A country of the dial pad's list; of countries sharing a prefix the high-priority one is picked.
    /// </summary>
    public class CountryDialInfoModel
    {
        public string Name { get; set; }
        public string Flag { get; set; }
        public string Prefix { get; set; }
        public bool HighPriority { get; set; }
    }
}
