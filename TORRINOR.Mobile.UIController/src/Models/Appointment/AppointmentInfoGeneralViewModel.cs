using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using System.Collections.Generic;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Appointment info general view model.
    /// </summary>
    public class AppointmentInfoGeneralViewModel : ViewModelBase
    {
        /// <summary>
        /// Marker title.
        /// </summary>
        public string MarkerTitle { get; private set; }

        /// <summary>
        /// Address.
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Latitude.
        /// </summary>
        public double Latitude { get; private set; }

        /// <summary>
        /// Longitude.
        /// </summary>
        public double Longitude { get; private set; }

        /// <summary>
        /// Obfuscated latitude.
        /// </summary>
        public double ObfuscatedLatitude { get; set; }

        /// <summary>
        /// Obfuscated longitude.
        /// </summary>
        public double ObfuscatedLongitude { get; set; }

        /// <summary>
        /// Indication that the datab is visible.
        /// </summary>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Indication that we should show the map.
        /// </summary>
        public bool ShowMap { get; private set; }

        /// <summary>
        /// Hidden privacy properties.
        /// </summary>
        public IList<AppointmentPrivacyPropertyEnum> HiddenPrivacyProperties { get; private set; } = new List<AppointmentPrivacyPropertyEnum>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validationContainer">Validation container.</param>
        public AppointmentInfoGeneralViewModel(IValidationContainer validationContainer) : base(validationContainer)
        {
        }

        /// <summary>
        /// Method to load data.
        /// </summary>
        /// <param name="appointment">Appointment.</param>
        public void Load(AppointmentInfoModel appointment)
        {
            // Built on every load; a null id string still gives the prefix alone, because
            // concatenating null adds nothing.
            MarkerTitle = "APPOINTMENT #" + appointment.AccountUniqueIdString;

            HiddenPrivacyProperties = appointment.HiddenPrivacyProperties ?? new List<AppointmentPrivacyPropertyEnum>();

            if (appointment.Location != null)
            {
                Address = appointment.Location.DisplayName;
                Latitude = appointment.Location.Latitude;
                Longitude = appointment.Location.Longitude;
                ObfuscatedLatitude = appointment.Location.ObfuscatedLatitude;
                ObfuscatedLongitude = appointment.Location.ObfuscatedLongitude;

                // Any one of display name, country or city is enough to show the section;
                // coordinates alone do not make it visible.
                if (!string.IsNullOrWhiteSpace(appointment.Location.DisplayName) || appointment.Location.CountryId != null || !string.IsNullOrWhiteSpace(appointment.Location.City))
                {
                    IsVisible = true;
                }
                else
                {
                    IsVisible = false;
                }
            }
            else
            {
                // Address and coordinates are not reset here, so values from an earlier load stay
                // in place but are hidden.
                IsVisible = false;
            }

            // ShowMap is set apart from IsVisible and does not depend on whether a location
            // exists.
            ShowMap = appointment.ShowMap;
        }
    }
}
