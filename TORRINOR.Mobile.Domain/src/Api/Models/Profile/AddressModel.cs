namespace TORRINOR.Mobile.Domain.Api.Models.Profile
{
    /// <summary>
    /// A place as the server sends it; the obfuscated coordinates are for users who may not see
    /// the exact spot.
    /// </summary>
    public class AddressModel
    {
        public string DisplayName { get; set; }
        public string StreetAddress { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public int? CountryId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double ObfuscatedLatitude { get; set; }
        public double ObfuscatedLongitude { get; set; }
    }
}
