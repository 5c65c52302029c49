/*
 * Builds the pre-call form view model for a client's company account. The single public method
 * first checks that the user is signed in and the device has internet access. It then runs, inside
 * a UI-blocking process keyed by the caller's full method name, a fetch of the form from the
 * custom-form service, copies any redial values into matching fields, and initializes a new view
 * model with the fields and call choices. Validation errors gathered in the shared validation
 * container, or a form without fields, make it return null.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Base;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Managers
{
    public class CustomFormManager : NorlaroControllerBase, ICustomFormManager
    {
        #region fields

        /// <summary>
        /// Shared error sink: it is cleared before the fetch and checked after it, which separates
        /// a failed load from a successful one.
        /// </summary>
        private readonly IValidationContainer _validationContainer;

        private readonly ICustomFormService _customFormService;
        private readonly IUserService _userService;

        #endregion



        #region Constructors

        public CustomFormManager(IValidationContainer validationContainer,
            IProcessStorage processStorage,
            ICustomFormService customFormService,
            IUserService userService) : base(processStorage)
        {
            _validationContainer = validationContainer;
            _customFormService = customFormService;
            _userService = userService;
        }

        #endregion

        public async Task<PrecallFormViewModel> LoadPrecallForm(bool isAudioAllowed,
            bool isVideoAllowed,
            RedialInfoModel redialInfo,
            CallTypeEnum? callType,
            Language languageFrom,
            Language languageTo,
            ServiceType serviceType,
            GenderToCallEnum genderToCall,
            int clientCompanyAccountId)
        {
            // Returns null at once, without starting a blocking process, when the user is signed
            // out or the device lacks internet access.
            if (!_userService.IsAuthenticated || Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            PrecallFormViewModel viewModel = null;

            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                // Clearing first means the IsEmpty check below sees only errors raised by this
                // fetch, not ones left from earlier calls.
                _validationContainer.Clear();

                var formModel = await _customFormService.GetPreCallForm(clientCompanyAccountId);

                // Any error recorded during the fetch leaves viewModel null, so the caller gets
                // null instead of a partial form.
                if (!_validationContainer.IsEmpty)
                {
                    return;
                }

                if (formModel == null || formModel.Fields == null || formModel.Fields.Count == 0)
                {
                    return;
                }

                // Redial values are copied by FieldId onto the freshly fetched fields. For
                // example, redial data for field 7 sets field 7's Value, and an id the form does
                // not contain is skipped.
                if (redialInfo?.FieldData != null && redialInfo.FieldData.Count > 0)
                {
                    foreach (var field in redialInfo.FieldData)
                    {
                        var element = formModel.Fields.FirstOrDefault(f => f.FieldId == field.FieldId);

                        if (element != null)
                        {
                            element.Value = field.Value;
                        }
                    }
                }

                viewModel = ModelFactory.Create<PrecallFormViewModel>();
                viewModel.Init(isAudioAllowed,
                    isVideoAllowed,
                    redialInfo,
                    callType,
                    languageFrom,
                    languageTo,
                    serviceType,
                    genderToCall,
                    formModel.Fields,
                    clientCompanyAccountId);
            }); 

            // viewModel stays null unless the lambda reaches Init, so every early return inside it
            // yields null here.
            return viewModel;

        }

    }
}
