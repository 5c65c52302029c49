using TORRINOR.Mobile.Domain.Api.Models.Appointment;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// One party whose signature the appointment still needs.
    /// </summary>
    public class AppointmentSignatureRequiredItemModel
    {
        public int? UserAccountId { get; }

        public string FullName { get; }

        /// <summary>
        /// Example: "Jane Doe (Client)".
        /// </summary>
        public string SignaturePadTitleFormated { get; }

        public AppointmentSignatureRequiredItemModel(AppointmentSignatureRequiredModel signatureRequired)
        {
            UserAccountId = signatureRequired.UserAccountId;
            FullName = signatureRequired.FullName;
            SignaturePadTitleFormated = $"{signatureRequired.FullName} ({signatureRequired.AccountType})";
        }
    }
}
