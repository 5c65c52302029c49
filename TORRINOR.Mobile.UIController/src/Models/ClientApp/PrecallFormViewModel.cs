/*
 * Holds the state of the pre-call form and places the call from it. Init copies the chosen
 * settings, turns the API custom fields into field models and may infer the call type.
 * TrySubmitAndMakeCall validates the form, then builds connection parameters and passes them to
 * the call state manager. The Get methods build picker lists from the dictionary service, filtered
 * by CallType and CompanyAccountId. Init must run before submitting or validating, since
 * CustomFields is only set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using TORRINOR.Mobile.UIController.Models.Common;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;


namespace TORRINOR.Mobile.UIController.Models.ClientApp
{
    public class PrecallFormViewModel: CallStateViewModelBase
    {
        #region   ** Variables section **   
        /// <summary>
        /// Supplies the language, service type and gender lists for the pickers.
        /// </summary>
        private readonly IDictionaryService _dictionaryService;
        /// <summary>
        /// The same instance is also passed to the base constructor; here it is used to place the
        /// call.
        /// </summary>
        private readonly IClientCallStateManager _clientCallStateManager;        
        #endregion

        #region   ** Properties section **
        public bool IsAudioAllowed { get; private set; }
        public bool IsVideoAllowed { get; private set; }        
        public RedialInfoModel RedialInfo { get; private set; }
        /// <summary>
        /// Null means no call type has been chosen. That fails ValidationCallType and makes
        /// GetLanguages return the unfiltered list.
        /// </summary>
        public CallTypeEnum? CallType { get; set; }
        public Language LanguageFrom { get; private set; }
        public Language LanguageTo { get; private set; }
        public ServiceType ServiceType { get; private set; }
        public GenderToCallEnum GenderToCall { get; set; }
        public IList<CustomFieldModelBase> CustomFields { get; private set; }
        /// <summary>
        /// A null language contributes an empty name, so only LanguageFrom set to "Spanish" gives
        /// "Spanish &gt; ".
        /// </summary>
        public string LanguagesFormated => LanguageFrom?.EnglishName + " > " + LanguageTo?.EnglishName;
        public string ServiceTypeFormated => ServiceType.Name;
        public string GenderToCallFormated => GenderToCall.Description()?.ToTitleCase();
        public int CompanyAccountId { get; private set; }
        #endregion

        #region ** Constructors section **

        public PrecallFormViewModel(ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IDictionaryService dictionaryService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IClientCallStateManager clientCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController) : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage, clientCallStateManager, connectionController, userServiceAuthController)
        {
            _dictionaryService = dictionaryService;
            _clientCallStateManager = clientCallStateManager;
        }        
        #endregion

        #region ** Methods section **  
        public void Init(Boolean isAudioAllowed,
            Boolean isVideoAllowed,
            RedialInfoModel redialInfo,
            CallTypeEnum? callType,
            Language languageFrom,
            Language languageTo,
            ServiceType serviceType,
            GenderToCallEnum genderToCall,
            IList<CustomFieldApiModel> customFields,
            int companyAccountId)
        {
            RedialInfo = redialInfo;
            IsAudioAllowed = isAudioAllowed;
            IsVideoAllowed = isVideoAllowed;
            CallType = callType;
            LanguageFrom = languageFrom;
            LanguageTo = languageTo;
            ServiceType = serviceType;
            GenderToCall = genderToCall;
            // Each API field is mapped through the factory into a new list on every Init; a null
            // customFields makes the LINQ Select throw.
            CustomFields = customFields.Select(CustomFieldModelFactory.Create).ToList();
            CompanyAccountId = companyAccountId;

            // A missing call type is filled only when exactly one mode is allowed. Audio allowed
            // with video not allowed gives Audio. When both or neither mode is allowed, CallType
            // stays null and the user must pick one.
            if(!CallType.HasValue)
            {
                if(IsAudioAllowed && !IsVideoAllowed)
                    CallType = CallTypeEnum.Audio;
                else if(!IsAudioAllowed && IsVideoAllowed)
                    CallType = CallTypeEnum.Video;
            }
        }

        public async Task<Boolean> TrySubmitAndMakeCall()
        {
            // On failed validation the error is surfaced and MakeCall is never reached.
            if(!Validate())
            {
                ValidationHelper.CheckOrShowError();
                return false;
            }

            // For a redial, the service type and languages come from RedialInfo, each falling back
            // to the form value when its id is null. The video flag comes from the redial
            // communication type, and gender is sent as NoPreference. Without a redial, a null
            // CallType sends IsVideo false.
            var result = await _clientCallStateManager.MakeCall(new CallConnectionParametersModel
            {
                ServiceTypeId = RedialInfo?.ServiceTypeId ?? ServiceType.Id,
                LanguageFromId = RedialInfo?.LanguageFromId ?? LanguageFrom.Id,
                LanguageToId = RedialInfo?.LanguageToId ?? LanguageTo.Id,
                IsVideo = RedialInfo != null ? RedialInfo.CommunicationTypeId == (int)CommunicationTypeEnum.Video : CallType == CallTypeEnum.Video,
                GenderToCall = RedialInfo != null ? GenderToCallEnum.NoPreference : GenderToCall,                
                RedialInfo = RedialInfo,
                FieldData = CustomFields.Select(x => x.GetFieldDataModel()).ToList(),
                ClientCompanyAccountId = CompanyAccountId
            });

            // Runs after MakeCall whatever its result, before the result is returned.
            ValidationHelper.CheckOrShowError();

            return result;
        }

        public IList<LanguageSelectionListItemModel> GetLanguages()
        {
            // With a call type set, languages are limited to that communication type and the
            // company account. Video is used for any value other than Audio.
            if(CallType.HasValue)
                return _dictionaryService.GetLanguagesFor(CallType == CallTypeEnum.Audio ? CommunicationTypeEnum.Audio : CommunicationTypeEnum.Video, CompanyAccountId).Select(x => new LanguageSelectionListItemModel(x)).ToList();
            else
                return _dictionaryService.GetLanguages().Select(x => new LanguageSelectionListItemModel(x)).ToList();
        }

        public IList<ServiceTypeSelectionListItemModel> GetServiceTypes()
        {
            // Service types are always filtered by the company account set in Init.
            return _dictionaryService.GetServiceTypesFor(CompanyAccountId).Select(x => new ServiceTypeSelectionListItemModel(x)).ToList();
        }

        public IList<GenderToCallSelectionListItemModel> GetGenders()
        {
            return _dictionaryService.GetGenders().Select(x => new GenderToCallSelectionListItemModel(x)).ToList();
        }

        [ValidationMethod(DefaultErrorMessage = "Please select either OPI or VRI for this call.")]
        bool ValidationCallType()
        {
            if (!CallType.HasValue) return false;
            return true;
        }

        [ValidationMethod(DefaultErrorMessage = "Please answer all mandatory questions before placing a call.")]
        bool ValidateCustomFields()
        {
            // A null field model is skipped, since ?. yields a null result. The first field that
            // returns a non-empty error collection fails the whole check.
            foreach (var customField in CustomFields)
            {
                var result = customField?.Validate();
                if (result != null && result.Count > 0)
                    return false;
            }
            return true;
        }
        #endregion
    }
}
