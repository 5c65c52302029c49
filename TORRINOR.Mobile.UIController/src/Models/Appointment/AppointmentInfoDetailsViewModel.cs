/*
 * Flattens one AppointmentInfoModel into read-only display properties for an appointment's details
 * screen: request details, second address line, consumer data, requestor phone, custom form fields
 * and privacy lists. The constructor only stores the culture info provider, which Load later uses
 * to format consumer dates. Load can be called again for a new appointment, because each section
 * is either filled from its source object or reset to null, false or an empty list when that
 * source is missing. Values from a previous appointment therefore do not carry over. Visibility
 * flags for consumer fields are derived from the consumer type code.
 */
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Appointment info details view model.
    /// </summary>
    public class AppointmentInfoDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Culture info provider.
        /// </summary>
        private readonly ICultureInfoProvider _cultureInfoProvider;

        /// <summary>
        /// Subject.
        /// </summary>
        public string Subject { get; private set; }

        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Priority.
        /// </summary>
        public AppointmentPriorityEnum? Priority { get; private set; }

        /// <summary>
        /// Communication type.
        /// </summary>
        public TranslationTypeEnum? CommunicationType { get; private set; }

        /// <summary>
        /// Record id.
        /// </summary>
        public string RecordId { get; private set; }

        /// <summary>
        /// Gender preference.
        /// </summary>
        public GenderPreferenceEnum? GenderPreference { get; private set; }

        /// <summary>
        /// Requestor phone.
        /// </summary>
        public string RequestorPhone { get; private set; }

        /// <summary>
        /// Address line 2.
        /// </summary>
        public string AddressLine2 { get; private set; }

        /// <summary>
        /// Number of interpreters.
        /// </summary>
        public int? NumberOfInterpreters { get; private set; }

        /// <summary>
        /// Other interpreters.
        /// </summary>
        public IList<string> OtherInterpreters { get; private set; } = new List<string>();

        /// <summary>
        /// Consumer type.
        /// </summary>
        public string ConsumerType { get; private set; }

        /// <summary>
        /// Cousumer is person.
        /// </summary>
        public bool ConsumerIsPerson { get; private set; }

        /// <summary>
        /// Consumer first name.
        /// </summary>
        public string ConsumerFirstName { get; private set; }

        /// <summary>
        /// Consumer last name.
        /// </summary>
        public string ConsumerLastName { get; private set; }

        /// <summary>
        /// Consumer home phone.
        /// </summary>
        public string ConsumerHomePhone { get; private set; }

        /// <summary>
        /// Consumer mobile phone.
        /// </summary>
        public string ConsumerMobilePhone { get; private set; }

        /// <summary>
        /// Consumer birth date.
        /// </summary>
        public string ConsumerBirthDate { get; private set; }

        /// <summary>
        /// Consumer gender.
        /// </summary>
        public string ConsumerGender { get; private set; }

        /// <summary>
        /// Consumer file id.
        /// </summary>
        public string ConsumerFileId { get; private set; }

        /// <summary>
        /// Consumer employer.
        /// </summary>
        public string ConsumerEmployer { get; private set; }

        /// <summary>
        /// Consumer mrn.
        /// </summary>
        public string ConsumerMrn { get; private set; }

        /// <summary>
        /// Consumer pmi.
        /// </summary>
        public string ConsumerPmi { get; private set; }

        /// <summary>
        /// Consumer location.
        /// </summary>
        public string ConsumerLocation { get; private set; }

        /// <summary>
        /// Consumer can contact.
        /// </summary>
        public string ConsumerCanContact { get; private set; }

        /// <summary>
        /// Consumer incident date.
        /// </summary>
        public string ConsumerIncidentDate { get; private set; }

        /// <summary>
        /// Consumer incident date is visible.
        /// </summary>
        public bool ConsumerIncidentDateIsVisible { get; private set; }

        /// <summary>
        /// Consumer legal guardian.
        /// </summary>
        public string ConsumerLegalGuardian { get; private set; }

        /// <summary>
        /// Consumer legal guardian is visible.
        /// </summary>
        public bool ConsumerLegalGuardianIsVisible { get; private set; }

        /// <summary>
        /// Consumer contact phone.
        /// </summary>
        public string ConsumerContactPhone { get; private set; }

        /// <summary>
        /// Consumer contact phone is visible.
        /// </summary>
        public bool ConsumerContactPhoneIsVisible { get; private set; }

        /// <summary>
        /// Custom fields.
        /// </summary>
        public NotifiableList<ReadOnlyFieldModel> CustomFields { get; } = new NotifiableList<ReadOnlyFieldModel>();

        /// <summary>
        /// Hidden privacy properties.
        /// </summary>
        public IList<AppointmentPrivacyPropertyEnum> HiddenPrivacyProperties { get; private set; } = new List<AppointmentPrivacyPropertyEnum>();

        /// <summary>
        /// Hidden field ids.
        /// </summary>
        public IList<int> HiddenFieldIds { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validationContainer">Validation container.</param>
        /// <param name="cultureInfoProvider">Culture info provider.</param>
        public AppointmentInfoDetailsViewModel(IValidationContainer validationContainer, ICultureInfoProvider cultureInfoProvider) : base(validationContainer)
        {
            // Used only in Load to get the short date pattern for the consumer birth and incident
            // dates.
            _cultureInfoProvider = cultureInfoProvider;
        }

        /// <summary>
        /// Method to load data.
        /// </summary>
        /// <param name="appointment">Appointment</param>
        public void Load(AppointmentInfoModel appointment)
        {
            // The appointment itself must not be null, since its members are read without a check;
            // only its sub-objects are tested for null.
            if (appointment.Details != null)
            {
                Subject = appointment.Details.Subject;
                Description = appointment.Details.Description;
                Priority = appointment.Details.Priority;
                // CommunicationType comes from the appointment rather than from Details, yet it is
                // still cleared in the else branch when Details is null.
                CommunicationType = appointment.CommunicationType;
                RecordId = appointment.Details.RecordId;
                GenderPreference = appointment.Details.GenderPreference;
                NumberOfInterpreters = appointment.Details.NumberOfInterpreters;
                // A null list from the source becomes an empty list, so OtherInterpreters is
                // non-null after Load.
                OtherInterpreters = appointment.Details.OtherInterpreters ?? new List<string>();
            }
            else
            {
                // Resets every detail field so a reload with no Details does not keep values from
                // an earlier appointment.
                Subject = null;
                Description = null;
                Priority = null;
                CommunicationType = null;
                RecordId = null;
                GenderPreference = null;
                NumberOfInterpreters = null;
                OtherInterpreters = new List<string>();
            }

            // Only AddressLine2 is taken from Location here.
            if (appointment.Location != null)
            {
                AddressLine2 = appointment.Location.AddressLine2;
            }
            else
            {
                AddressLine2 = null;
            }

            // A missing Consumer resets all consumer strings to null and all three visibility
            // flags to false.
            if (appointment.Consumer != null)
            {
                // A null ConsumerType leaves the type name null, makes ConsumerIsPerson false and
                // makes every Code comparison below false.
                ConsumerType = appointment.Consumer.ConsumerType?.Name;
                ConsumerIsPerson = appointment.Consumer.ConsumerType?.IsPersonal ?? false;
                ConsumerFirstName = appointment.Consumer.FirstName;
                ConsumerLastName = appointment.Consumer.LastName;
                ConsumerHomePhone = appointment.Consumer.Phone;
                ConsumerMobilePhone = appointment.Consumer.MobilePhone;
                // A missing birth date stays null; otherwise it is formatted with the culture's
                // short date pattern, the same pattern used for the incident date.
                ConsumerBirthDate = appointment.Consumer.BirthDate?.ToString(_cultureInfoProvider.GetDateTimeFormatInfo().ShortDatePattern);
                ConsumerGender = appointment.Consumer.Gender?.Name;
                ConsumerFileId = appointment.Consumer.FileId;
                ConsumerEmployer = appointment.Consumer.Employer;
                ConsumerMrn = appointment.Consumer.Mrn;
                ConsumerPmi = appointment.Consumer.Pmi;
                ConsumerLocation = appointment.Consumer.Location?.StreetAddress;
                // The bool becomes the text "Yes" or "No". With no consumer, the value is null
                // instead, so the property has three possible states.
                ConsumerCanContact = appointment.Consumer.CanContact ? "Yes" : "No";
                ConsumerIncidentDate = appointment.Consumer.IncidentDate?.ToString(_cultureInfoProvider.GetDateTimeFormatInfo().ShortDatePattern);
                // Visibility is set by the type code. A code of "Claimant" shows the incident date
                // only. A code of "Minor" shows the legal guardian and contact phone but not the
                // incident date. Any other code, or a null type, hides all three.
                ConsumerIncidentDateIsVisible = appointment.Consumer.ConsumerType?.Code == "Claimant";
                ConsumerLegalGuardian = appointment.Consumer.LegalGuardian;
                ConsumerLegalGuardianIsVisible = appointment.Consumer.ConsumerType?.Code == "Minor";
                ConsumerContactPhone = appointment.Consumer.ContactPhone;
                ConsumerContactPhoneIsVisible = appointment.Consumer.ConsumerType?.Code == "Minor";
            }
            else
            {
                ConsumerType = null;
                ConsumerIsPerson = false;
                ConsumerFirstName = null;
                ConsumerLastName = null;
                ConsumerHomePhone = null;
                ConsumerMobilePhone = null;
                ConsumerBirthDate = null;
                ConsumerGender = null;
                ConsumerFileId = null;
                ConsumerEmployer = null;
                ConsumerMrn = null;
                ConsumerPmi = null;
                ConsumerLocation = null;
                // Null here, not "No", so a missing consumer can be told apart from one with
                // CanContact set to false.
                ConsumerCanContact = null;
                ConsumerIncidentDate = null;
                ConsumerIncidentDateIsVisible = false;
                ConsumerLegalGuardian = null;
                ConsumerLegalGuardianIsVisible = false;
                ConsumerContactPhone = null;
                ConsumerContactPhoneIsVisible = false;
            }

            // Set unconditionally, outside any null-checked section.
            RequestorPhone = appointment.RequestorPhone;

            // A null form, a null field list or an empty field list all clear the list, so fields
            // from a previous load are removed.
            if (appointment.CustomForm?.Fields == null || appointment.CustomForm.Fields.Count == 0)
            {
                CustomFields.Clear();
            }
            else
            {
                // Builds one ReadOnlyFieldModel per field, in source order, from FieldId, Label
                // and Value, and passes them to Reset.
                CustomFields.Reset(appointment.CustomForm.Fields.Select(x => new ReadOnlyFieldModel(x.FieldId, x.Label, x.Value)));
            }

            // After Load this list is never null.
            HiddenPrivacyProperties = appointment.HiddenPrivacyProperties ?? new List<AppointmentPrivacyPropertyEnum>();

            // HiddenFieldIds has no initializer and stays null until the first Load; afterwards a
            // missing source list becomes an empty one.
            HiddenFieldIds = appointment.HiddenFieldIds ?? new List<int>();
        }
    }
}
