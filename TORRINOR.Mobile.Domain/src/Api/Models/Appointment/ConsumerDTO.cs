/*
 * Data carriers for a consumer record and for the company account and consumer type it references.
 * ConsumerDTO holds both a CompanyAccountId and a CompanyAccount object, both a ConsumerTypeId and
 * a ConsumerType object, and both a GenderId and a Gender object; nothing here keeps each id in
 * step with its object. CompanyAccountDTO follows the same pattern for native language and default
 * service type.
 */
using System;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class CompanyAccountDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }        
        public int AccountTypeId { get; set; }
        public int AccountStatusId { get; set; }
        public string ImageKey { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Status is a separate int from AccountStatusId; nothing here links the two.
        /// </summary>
        public int Status { get; set; }
        public string AdministratorFirstName { get; set; }
        public string AdministratorLastName { get; set; }
        public string AdministratorHomePhone { get; set; }
        public string AdministratorMobilePhone { get; set; }

        public AddressModel Address { get; set; }

        public bool TrackUsageByEmployee { get; set; }

        public int? NativeLanguageId { get; set; }
        public Language NativeLanguage { get; set; }

        public int? DefaultServiceTypeId { get; set; }
        public ServiceType DefaultServiceType { get; set; }

        public string Timezone { get; set; }

        /// <summary>
        /// UniqueId is a string kept apart from the int Id; neither is derived from the other here.
        /// </summary>
        public string UniqueId { get; set; }
    }

    public class ConsumerTypeDTO
    {
        /// <summary>
        /// Constant codes that callers can compare against Code; the class itself never checks Code
        /// against them.
        /// </summary>
        public const string ClaimantCode = "Claimant";
        public const string MinorCode = "Minor";

        public int Id { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public string Code { get; set; }
        public bool IsPersonal { get; set; }
    }

    public class ConsumerDTO
    {
        public int Id { get; set; }
        public int CompanyAccountId { get; set; }
        public bool IsPublic { get; set; }
        public CompanyAccountDTO CompanyAccount { get; set; }
        public string FileId { get; set; }
        public bool IsDeleted { get; set; }
        public int ConsumerTypeId { get; set; }
        public ConsumerTypeDTO ConsumerType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public DateTime? BirthDate { get; set; }
        public int? GenderId { get; set; }
        /// <summary>
        /// Gender here is a GenderModel object, unlike the GenderEnum view computed from GenderId
        /// in AppointmentConsumerIdentityModel.
        /// </summary>
        public GenderModel Gender { get; set; }
        public string MobilePhone { get; set; }
        public string Mrn { get; set; }
        public string Pmi { get; set; }
        public string Employer { get; set; }
        public bool CanContact { get; set; }
        public DateTime? IncidentDate { get; set; }
        public string LegalGuardian { get; set; }
        public string ContactPhone { get; set; }
        public AddressModel Location { get; set; }
        public string Description { get; set; }
    }
}
