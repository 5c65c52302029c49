/*
 * Parameters for requesting a call: the language pair, the service type, an optional gender,
 * video, scheduled and redial flags, form field data and an optional client company account.
 */
using TORRINOR.Mobile.Domain.Models.Forms;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Models
{
    public class CallRequestModel
    {
        public int LanguageFromId { get; set; }

        public int LanguageToId { get; set; }

        public int ServiceTypeId { get; set; }

        public int? GenderId { get; set; }

        public bool IsVideo { get; set; }

        public bool IsScheduled { get; set; }

        public bool IsRedial { get; set; }

        public IList<FieldDataModel> FieldData { get; set; }

        public int? ClientCompanyAccountId { get; set; }
    }
}
