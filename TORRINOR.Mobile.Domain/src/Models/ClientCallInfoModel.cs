/*
 * Client-side view of a call that adds the language pair, service type, interpreter, redial and
 * rollover details to the shared call info.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;

namespace TORRINOR.Mobile.Domain.Models
{
    public class ClientCallInfoModel : CallInfoModelBase
    {
        public int ClientCompanyAccountId { get; set; }

        public Language LanguageFrom { get; set; }

        public Language LanguageTo { get; set; }

        public ServiceType ServiceType { get; set; }

        public int? GenderId { get; set; }

        /// <summary>
        /// These three display names use null-conditional access, so each stays null until its
        /// Language or ServiceType object is set.
        /// </summary>
        public string LanguageFromName => LanguageFrom?.EnglishName;

        public string LanguageToName => LanguageTo?.EnglishName;

        public string ServiceTypeName => ServiceType?.Name;

        public int? InterpreterAccountId { get; set; }

        public bool IsRedialRefused { get; set; }

        public bool IsIvr { get; set; }

        public InterlocutorInfoModel InterpreterInfo { get; set; }

        public RedialInfoModel RedialInfo { get; set; }

        public int? VRIRolloverTimeout { get; set; }
    }
}
