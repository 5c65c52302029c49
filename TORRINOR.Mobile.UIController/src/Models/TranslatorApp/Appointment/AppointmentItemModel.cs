/*
 * Turns an appointment into one list row. Either the full domain model or the brief API model can
 * be the source, and both copy the same fields into the main constructor. That constructor builds
 * the date-and-duration display object and a one-line summary. The summary joins a grouped
 * communication label with the requestor's company and name. The other values are stored
 * unchanged.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using System;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment
{
    /// <summary>
    /// One appointment row, built from either the full or the brief appointment model.
    /// </summary>
    public class AppointmentItemModel : ModelBase
    {
        /// <summary>
        /// The numeric id is kept for code that needs it; the visible label uses AccountUniqueId
        /// instead.
        /// </summary>
        public int AppointmentId { get; set; }
        public string AccountUniqueId { get; set; }
        /// <summary>
        /// The label shows the account-level unique id, not AppointmentId.
        /// </summary>
        public string AppointmentIdFormated => $"APPOINTMENT# {AccountUniqueId}";

        /// <summary>
        /// Built once in the constructor from the start time and duration. Assigning this property
        /// later replaces the object without any change notification.
        /// </summary>
        public AppointmentDateAndDuration DateAndDuration { get; set; }

        public string RequestorInformation { get; set; }
        /// <summary>
        /// Holds the raw enum. The grouped label ("Onsite", "Video" and so on) exists only inside
        /// RequestorInformation and is not stored on its own.
        /// </summary>
        public TranslationTypeEnum? CommunicationType { get; set; }
        public string AddressName { get; set; }
        public string Company { get; set; }
        public string CompanyImageUrl { get; set; }

        /// <summary>
        /// Fields of the appointment are read directly, so it must not be null. Location may be
        /// null, and a null location gives a null AddressName.
        /// </summary>
        public AppointmentItemModel(
            Domain.Models.Appointment.Appointment appointment,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
            : this(appointment.Id, appointment.AccountUniqueIdString, appointment.StartTime, appointment.Duration, appointment.CommunicationType, appointment.RequestorCompanyName, appointment.Requestor, appointment.Location?.DisplayName, appointment.Company, appointment.CompanyImageUrl, dateTimeProvider, cultureInfoProvider)
        {
        }

        /// <summary>
        /// Same mapping as the full-model constructor, field for field, so rows from both sources
        /// look the same.
        /// </summary>
        public AppointmentItemModel(
            Domain.Api.Models.Appointment.AppointmentModelBrief appointment,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
            : this(appointment.Id, appointment.AccountUniqueIdString, appointment.StartTime, appointment.Duration, appointment.CommunicationType, appointment.RequestorCompanyName, appointment.Requestor, appointment.Location?.DisplayName, appointment.Company, appointment.CompanyImageUrl, dateTimeProvider, cultureInfoProvider)
        {
        }

        /// <summary>
        /// Does no checks and applies no defaults; any argument other than the two providers may be
        /// null.
        /// </summary>
        public AppointmentItemModel(
            int appointmentId,
            string accountUniqueId,
            DateTime startTime,
            TimeSpan duration,
            TranslationTypeEnum? communicationType,
            string requestorCompanyName,
            string requestor,
            string address,
            string company,
            string companyImageUrl,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
        {
            AppointmentId = appointmentId;
            AccountUniqueId = accountUniqueId;

            DateAndDuration = new AppointmentDateAndDuration(startTime, duration, dateTimeProvider, cultureInfoProvider);

            // Starts empty, so a type the switch does not handle falls through to the branches
            // below that ignore an empty label.
            string appointmentType = string.Empty;
            // Groups the variants of each kind into one label; a null or unlisted type leaves the
            // label empty.
            switch (communicationType)
            {
                case TranslationTypeEnum.Onsite:
                case TranslationTypeEnum.OnsiteConsecutive:
                case TranslationTypeEnum.OnsiteSimultaneous:
                case TranslationTypeEnum.OnsiteWhisper:
                    appointmentType = "Onsite";
                    break;
                case TranslationTypeEnum.ScheduledVideoInterpreting:
                case TranslationTypeEnum.VideoInterpreting:
                    appointmentType = "Video";
                    break;
                case TranslationTypeEnum.ScheduledTelephonic:
                case TranslationTypeEnum.Telephonic:
                    appointmentType = "Audio";
                    break;
                case TranslationTypeEnum.ThirdPartyPlatform:
                    appointmentType = "Third Party Platform";
                    break;
            }

            // Example: company "Acme" with requestor "Bob" gives "Acme - Bob"; if only one is
            // present, only that one is used.
            string requestorComputed = string.Empty;
            // IsNullOrWhiteSpace treats blank text as missing. For example, company "Acme" with
            // requestor "  " gives just "Acme". Non-blank values are used untrimmed.
            if (!string.IsNullOrWhiteSpace(requestorCompanyName) && !string.IsNullOrWhiteSpace(requestor))
            {
                // requestorComputed is still empty here, so the += acts as a plain assignment.
                requestorComputed += requestorCompanyName + " - " + requestor;
            }
            else if (!string.IsNullOrWhiteSpace(requestorCompanyName))
            {
                requestorComputed += requestorCompanyName;
            }
            else if (!string.IsNullOrWhiteSpace(requestor))
            {
                requestorComputed += requestor;
            }

            // Example: "Video with Acme - Bob". Without a requestor the result is "Video"; with
            // neither part it is null, not empty.
            if (!string.IsNullOrWhiteSpace(requestorComputed) && !string.IsNullOrWhiteSpace(appointmentType))
            {
                RequestorInformation = appointmentType + " with " + requestorComputed;
            }
            else if (!string.IsNullOrWhiteSpace(requestorComputed))
            {
                RequestorInformation = requestorComputed;
            }
            else if (!string.IsNullOrWhiteSpace(appointmentType))
            {
                RequestorInformation = appointmentType;
            }
            else
            {
                RequestorInformation = null;
            }

            // Stored after the summary is built; the constructor's own logic does not read these
            // four properties.
            CommunicationType = communicationType;
            AddressName = address;
            Company = company;
            CompanyImageUrl = companyImageUrl;
        }
    }
}
