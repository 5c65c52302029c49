/*
 * Sends or dismisses a rating for a call through the call service, then closes the rating dialog.
 * Both actions return at once when the user is not authenticated or there is no internet access.
 * Otherwise each runs as a UI-blocking process whose id comes from RuntimeInfoHelper for this
 * controller, with the validation container cleared before the request is sent.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Base;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Managers
{
    public class CallRatingController : NorlaroControllerBase, ICallRatingController
    {
        private readonly IValidationContainer _validationContainer;
        private readonly IDialogStorage _dialogStorage;
        private readonly ICallService _callService;
        private readonly IUserService _userService;

        public CallRatingController(IValidationContainer validationContainer, IProcessStorage processStorage, IDialogStorage dialogStorage, ICallService callService, IUserService userService) : base(processStorage)
        {
            _validationContainer = validationContainer;
            _dialogStorage = dialogStorage;
            _callService = callService;
            _userService = userService;
        }

        /// <summary>
        /// callQuality and peerRate go to the call service unchanged; no range is checked here.
        /// </summary>
        public async System.Threading.Tasks.Task SendRating(int callId, int callQuality, int peerRate)
        {
            if (!_userService.IsAuthenticated || Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                _validationContainer.Clear();

                var result = await _callService.SendRating(callId, callQuality, peerRate);

                // Reached only if the request completes without throwing; a dialog that is not
                // open is skipped by the null check.
                var callRateDialog = _dialogStorage.Find("CallRateDialogId");
                callRateDialog?.Close();
            });
        }

        /// <summary>
        /// Same flow as SendRating, sending only the call id.
        /// </summary>
        public async System.Threading.Tasks.Task DismissRating(int callId)
        {
            if (!_userService.IsAuthenticated || Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                _validationContainer.Clear();

                var result = await _callService.DismissRating(callId);

                var callRateDialog = _dialogStorage.Find("CallRateDialogId");
                callRateDialog?.Close();
            });
        }
    }
}
