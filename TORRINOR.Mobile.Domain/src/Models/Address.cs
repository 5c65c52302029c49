/*
 * Holds the details of a place: a display name, a place identifier, its coordinates, postal
 * fields, and an optional country.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public class Address
    {
        /// <summary>
        /// Name to display by the app
        /// </summary>
        public string DisplayName { get; set; }

        public string PlaceId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        /// <summary>
        /// This is nullable, so an address can have no country id, and nothing in this class keeps
        /// it in step with the Country property.
        /// </summary>
        public int? CountryId { get; set; }

        public Country Country { get; set; }
    }
}
