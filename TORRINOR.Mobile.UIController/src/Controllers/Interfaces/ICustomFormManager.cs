/*
 * Loads the pre-call form view model from the caller's choices: allowed media, redial data, call
 * type, language pair, service type, interpreter gender and company account id. CustomFormManager
 * implements it.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.UIController.Models.ClientApp;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface ICustomFormManager
    {
        Task<PrecallFormViewModel> LoadPrecallForm(bool isAudioAllowed,
            bool isVideoAllowed,
            RedialInfoModel redialInfo,
            CallTypeEnum? callType,
            Language languageFrom,
            Language languageTo,
            ServiceType serviceType,
            GenderToCallEnum genderToCall,
            int clientCompanyAccountId);
    }
}
