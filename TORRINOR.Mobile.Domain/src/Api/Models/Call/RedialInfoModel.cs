using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models.Forms;

namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// The last call, for a redial to the same interpreter; a null InterpreterInfo means it cannot
    /// be redialled. Timeout and TimePassed are in seconds.
    /// </summary>
    public class RedialInfoModel
    {
        public InterlocutorInfoModel InterpreterInfo { get; set; }
        public string LanguageFrom { get; set; }
        public string LanguageTo { get; set; }
        public int LanguageFromId { get; set; }
        public int LanguageToId { get; set; }
        public int ServiceTypeId { get; set; }
        public int CommunicationTypeId { get; set; }
        public int Timeout { get; set; }
        public int TimePassed { get; set; }
        public int ClientCompanyAccountId { get; set; }
        public List<FieldDataModel> FieldData { get; set; }
    }
}
