/*
 * Carries the choices for placing a call: service type, language pair, preferred interpreter
 * gender, video or audio, scheduled or not, redial details, form field values and an optional
 * client company account id.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Forms;

namespace TORRINOR.Mobile.UIController.Models
{
    public class CallConnectionParametersModel
    {
        public int ServiceTypeId { get; set; }
        public int LanguageFromId { get; set; }
        public int LanguageToId { get; set; }
        public GenderToCallEnum GenderToCall { get; set; }
        public bool IsVideo { get; set; }
        public bool IsScheduled { get; set;}
        public RedialInfoModel RedialInfo { get; set; }
        public List<FieldDataModel> FieldData { get; set; }
        public int? ClientCompanyAccountId { get; set; }
    }
}
