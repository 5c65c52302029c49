/*
 * Interpreter call screen that also holds why a call is blocked, as one of two reasons, and raises
 * a property change when the reason changes. All call behaviour comes unchanged from
 * InterpreterCallProcessViewModel.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
	public class InterpreterConnectedOnAnotherDeviceViewModel : InterpreterCallProcessViewModel
	{
		public enum BlockedCallType
		{
			ConnectedToAnotherClient = 1,
			DirectGsmCall = 2
		}

		/// <summary>
		/// Starts at 0, which matches neither named value until the setter is used.
		/// </summary>
		BlockedCallType _blockedCallType;
		public BlockedCallType BlockedCallTypeCode
		{
			get => _blockedCallType;

			set
			{
				// Skips the notification when the value is unchanged.
				if (_blockedCallType == value)
				{
					return;
				}

				_blockedCallType = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Passes every dependency straight through in the order the base constructor expects.
		/// </summary>
		public InterpreterConnectedOnAnotherDeviceViewModel(
			IValidationContainer validationContainer,
			IDialogStorage dialogs,
			IInterpreterCallService interpreterCallService,
			IChatService chatService,
			IUserService userService,
			ILogService logService,
			IProcessStorage processStorage,
			IAppInfoService appInfoService,
			IInterpreterCallStateManager interpreterCallStateManager,
			IUserServiceAuthController userServiceAuthController,
			IThirdPartyCallingService thirdPartyCallingService,
			IPhoneNumberService phoneNumberService,
			IImageStoreInfoService imageStoreInfoService)
			: base(validationContainer, dialogs, interpreterCallService, chatService, userService, logService, processStorage, appInfoService, interpreterCallStateManager, userServiceAuthController, thirdPartyCallingService, phoneNumberService, imageStoreInfoService)
		{
		}
	}
}
