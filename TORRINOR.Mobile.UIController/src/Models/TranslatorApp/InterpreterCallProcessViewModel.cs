/*
 * Backs the screen for an interpreter's call with a client. Interlocutor details are read from the
 * call service's current CallInfo, and the incoming and in-progress flags are read from the call
 * state manager. Each state change from the manager goes through one handler. That handler
 * refreshes CanAddThirdParty, starts the duration timer once the call is in progress, and finishes
 * the call when ShouldCloseIncomingCall allows it. Finally it raises IncomingCallStateChanged.
 * Destroy must run to drop the state manager subscription.
 */
using System;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
	public class InterpreterCallProcessViewModel : CallProcessViewModelBase
	{
		readonly IInterpreterCallService _interpreterCallService;
		readonly IInterpreterCallStateManager _interpreterCallStateManager;
		readonly IThirdPartyCallingService _thirdPartyCallingService;

		public override string Tag => nameof(InterpreterCallProcessViewModel);
		/// <summary>
		/// Client details come through null-conditional access, so a missing call or client yields
		/// null, and the rating falls back to 0.
		/// </summary>
		public override string InterlocutorFullName => _interpreterCallService.CallInfo?.ClientInfo?.RequiredName;
		public override string InterlocutorImageKey => _interpreterCallService.CallInfo?.ClientInfo?.ImageKey;
		public override string InterlocutorCompany => _interpreterCallService.CallInfo?.ClientInfo?.CompanyName;
		public override double InterlocutorRating => _interpreterCallService.CallInfo?.ClientInfo?.Rating ?? 0D;
		public override bool IsIncomingCall => _interpreterCallStateManager.State == InterpreterCallerStateEnum.Incoming;
		public override bool InProgress => _interpreterCallStateManager.State == InterpreterCallerStateEnum.InProgress;
		/// <summary>
		/// Always true for interpreter calls.
		/// </summary>
		public override bool ShowCallMayBeRecordedWarning => true;
		public override string InterlocutorDeviceId => _interpreterCallService.CallInfo?.ClientInfo?.DeviceId;

		public event EventHandler IncomingCallStateChanged;

		public InterpreterCallProcessViewModel(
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
			: base(validationContainer, dialogs, userService, logService, processStorage, appInfoService, interpreterCallService, chatService, userServiceAuthController, thirdPartyCallingService, imageStoreInfoService, phoneNumberService)
		{
			_interpreterCallService = interpreterCallService;
			_interpreterCallStateManager = interpreterCallStateManager;
			_thirdPartyCallingService = thirdPartyCallingService;

			// The formatted service type and the "From > To" language text are filled only if call
			// info already exists when the view model is built. A later CallInfo is not picked up
			// here.
			if (_interpreterCallService.CallInfo != null)
			{
				ServiceTypeFormated = _interpreterCallService.CallInfo.ServiceTypeName;
				LanguagesFormated = $"{_interpreterCallService.CallInfo.LanguageFromName} > {_interpreterCallService.CallInfo.LanguageToName}";
			}

			// Removed in Destroy; otherwise the state manager would keep calling into a discarded
			// view model.
			_interpreterCallStateManager.CallerStateChanged += InterpreterCallStateManagerOnCallerStateChanged;
		}

		public override void Destroy()
		{
			_interpreterCallStateManager.CallerStateChanged -= InterpreterCallStateManagerOnCallerStateChanged;

			base.Destroy();
		}

		/// <summary>
		/// async void wrapper, so UI code can signal readiness without awaiting the service.
		/// </summary>
		public async void TwilioClientReady() => await _interpreterCallService.TwilioClientReady();

		/// <summary>
		/// Returns false in two cases: this device holds the call and the state is Offline,
		/// Connecting or Online, or the state is Calling or InProgress. Every other state returns
		/// true. Virtual so subclasses can change the rule.
		/// </summary>
		public virtual bool ShouldCloseIncomingCall()
		{
			// do not close when currentDevice connected on InCall state
			if (_interpreterCallStateManager.CallInfo?.IsCurrentDeviceCall == true && (_interpreterCallStateManager.State == InterpreterCallerStateEnum.Offline || _interpreterCallStateManager.State == InterpreterCallerStateEnum.Connecting || _interpreterCallStateManager.State == InterpreterCallerStateEnum.Online))
			{
				return false;
			}

			// do not close sent call
			if (_interpreterCallStateManager.State == InterpreterCallerStateEnum.Calling || _interpreterCallStateManager.State == InterpreterCallerStateEnum.InProgress)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Example: the state turns Online for a call not held by this device.
		/// ShouldCloseIncomingCall returns true, so FinishCall(false) runs unless the call is
		/// already finished. IncomingCallStateChanged is raised last, so listeners see the call
		/// already finished.
		/// </summary>
		void InterpreterCallStateManagerOnCallerStateChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(nameof(CanAddThirdParty));

			if (_interpreterCallStateManager.State == InterpreterCallerStateEnum.InProgress)
			{
				StartDurationTimer();
			}

			if (ShouldCloseIncomingCall() && !IsFinishedCall)
			{
				FinishCall(false);
			}

			IncomingCallStateChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
