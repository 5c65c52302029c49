/*
 * Full view of one appointment: state and interpreter status ids with enum views, requestor and
 * company display data, times, communication and language ids, location, details, history,
 * required and collected signatures, a read-only custom form, permitted actions, and lists of
 * privacy properties and field ids to hide. It shares most fields with AppointmentModelBrief
 * without inheriting from it, so changing a shared field means changing both classes.
 */
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.Forms;
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class AppointmentInfoModel
    {
        public int Id { get; set; }
        public string AccountUniqueIdString { get; set; }

        public int AppointmentStateId { get; set; }
        /// <summary>
        /// AppointmentStateId is a non-nullable int, so this is never null despite its nullable
        /// type; ids are cast without checking they are defined.
        /// </summary>
        public AppointmentStateEnum? AppointmentState => (AppointmentStateEnum?)AppointmentStateId;

        public int? AppointmentInterpreterStatusId { get; set; }
        /// <summary>
        /// Null whenever AppointmentInterpreterStatusId is null.
        /// </summary>
        public AppointmentInterpreterStatusEnum? AppointmentInterpreterStatus => (AppointmentInterpreterStatusEnum?)AppointmentInterpreterStatusId;

        public bool? AppointmentInterpreterUnavailable { get; set; }

        public string RequestorCompanyName { get; set; }
        public string Requestor { get; set; }
        public string RequestorImageUrl { get; set; }
        public string RequestorPhone { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Duration is stored on its own; nothing here derives it from StartTime and EndTime or
        /// keeps them consistent.
        /// </summary>
        public TimeSpan Duration { get; set; }

        public int CommunicationTypeId { get; set; }
        /// <summary>
        /// Casts to TranslationTypeEnum, not the CommunicationTypeEnum that LanguagePolicyModel
        /// uses for its own CommunicationTypeId.
        /// </summary>
        public TranslationTypeEnum? CommunicationType => (TranslationTypeEnum?)CommunicationTypeId;

        public int ServiceTypeId { get; set; }
        public int LanguageFromId { get; set; }
        public int LanguageToId { get; set; }

        public AddressModel Location { get; set; }

        public DateTime? StartTimeConfirmedDate { get; set; }
        public DateTime? EndTimeConfirmedDate { get; set; }
        public bool StartTimeConfirmationRequired { get; set; }
        public bool EndTimeConfirmationRequired { get; set; }
        public bool ShowMap { get; set; }

        public AppointmentDetailsModel Details { get; set; }
        public AppointmentHistoryModel History { get; set; }

        public string Company { get; set; }
        public string CompanyImageUrl { get; set; }

        public int UserAccountId { get; set; }
        public List<AppointmentSignatureRequiredModel> SignaturesRequired { get; set; }
        public List<AppointmentSignatureModel> Signatures { get; set; }
        public ReadOnlyFormModel CustomForm { get; set; }

        public int NewNotes { get; set; }

        public bool IsNoteActionAllowed { get; set; }
        public bool IsExpenseActionAllowed { get; set; }

        public List<AppointmentActionInfoModel> Actions { get; set; }

        public List<AppointmentPrivacyPropertyEnum> HiddenPrivacyProperties { get; set; }

        public List<int> HiddenFieldIds { get; set; }

        public ConsumerDTO Consumer { get; set; }
    }
}
