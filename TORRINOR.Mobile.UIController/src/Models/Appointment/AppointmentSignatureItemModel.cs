/*
 * Turns one signature from the server into a display row: it keeps the id and name and formats the
 * UTC creation time as local time.
 */
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// One uploaded signature row: signer name and the local date and time it was made.
    /// </summary>
    public class AppointmentSignatureItemModel
    {
        public int Id { get; }

        public string Name { get; }

        public string DateCreated { get; }

        public AppointmentSignatureItemModel(AppointmentSignatureModel signature, IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
        {
            Id = signature.Id;
            Name = signature.Name;

            var format = cultureInfoProvider.GetDateTimeFormatInfo();
            var dateCreated = dateTimeProvider.UtcToLocal(signature.DateCreated);
            // The culture's short date and short time patterns are joined by one space, so order
            // and separators follow the device culture.
            DateCreated = dateCreated.ToString(format.ShortDatePattern) + " " + dateCreated.ToString(format.ShortTimePattern);
        }
    }
}
