/*
 * Names the appointment fields that privacy settings can cover, numbered 1 to 30. Each member has
 * a System.ComponentModel Description attribute that holds a display label. The labels often
 * differ from the member names, so any code that shows these values to users must read the
 * attribute rather than call ToString on the member.
 */
using System;
using System.ComponentModel;

namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentPrivacyPropertyEnum
    {
        /// <summary>
        /// The label says Requestor where the member says Client; both name value 1.
        /// </summary>
        [Description("Requestor Name")]
        ClientName = 1,
        [Description("Account Name")]
        ClientCompanyName = 2,
        [Description("Consumer First Name")]
        ConsumerFirstName = 3,
        [Description("Consumer Last Name")]
        ConsumerLastName = 4,
        [Description("Consumer Can contact")]
        ConsumerCanContact = 5,
        [Description("Consumer Id")]
        ConsumerId = 6,
        [Description("Consumer Date of Birth")]
        ConsumerBirthDay = 7,
        [Description("Consumer Employer")]
        ConsumerEmployer = 8,
        [Description("Consumer Gender")]
        ConsumerGender = 9,
        [Description("Consumer Home Number")]
        ConsumerHomeNumber = 10,
        [Description("Consumer Mobile Number")]
        ConsumerMobileNumber = 11,
        [Description("Consumer Location")]
        ConsumerLocation = 12,
        [Description("Consumer MRN")]
        ConsumerMrn = 13,
        [Description("Consumer PMI")]
        ConsumerPmi = 14,
        [Description("Consumer Type")]
        ConsumerType = 15,
        [Description("Location/Map")]
        Location = 16,
        [Description("Priority")]
        Priority = 17,
        /// <summary>
        /// Shown to users as Classification, although the member is named ServiceSubType.
        /// </summary>
        [Description("Classification")]
        ServiceSubType = 18,
        [Description("Record ID")]
        RecordId = 19,
        [Description("Requestor Phone Number")]
        ClientNumber = 20,
        [Description("Subject")]
        Subject = 21,
        [Description("Description")]
        Description = 22,
        /// <summary>
        /// Shown to users as Communication type, although the member is named TranslationType.
        /// </summary>
        [Description("Communication type")]
        TranslationType = 23,
        [Description("Date and Time")]
        DateTime = 24,
        [Description("Language")]
        Language = 25,
        [Description("Interpreters")]
        Interpreters = 26,
        /// <summary>
        /// This is the appointment's gender preference, a separate value from ConsumerGender at 9.
        /// </summary>
        [Description("Gender")]
        GenderPreference = 27,
        [Description("Consumer Incident Date")]
        ConsumerIncidentDate = 28,
        [Description("Consumer Legal Guardian")]
        ConsumerLegalGuardian = 29,
        /// <summary>
        /// The consumer contact number is a distinct value from the home and mobile numbers at 10
        /// and 11.
        /// </summary>
        [Description("Consumer Contact Number")]
        ConsumerContactPhone = 30
    }
}
