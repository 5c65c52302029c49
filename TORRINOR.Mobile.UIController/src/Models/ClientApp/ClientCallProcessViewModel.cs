/*
 * Presents an outgoing client call to the UI. Interpreter details come from the client call
 * service, and call state comes from the client call state manager. The constructor subscribes to
 * the state manager's CallerStateChanged event. On each change the handler re-raises
 * CanAddThirdParty, starts the duration timer when the call is in progress, may finish the call,
 * and then raises OutgoingCallStateChanged for the view. Destroy must run to detach that handler.
 * Most properties are computed on each read, so they follow the current call info rather than a
 * snapshot.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Common;

namespace TORRINOR.Mobile.UIController.Models.ClientApp
{
    public class ClientCallProcessViewModel : CallProcessViewModelBase
    {
        protected readonly IClientCallService _clientCallService;
        private readonly IClientCallStateManager _clientCallStateManage;
        private readonly IMembershipService _membershipService;

        public override string Tag { get { return "ClientCallProcessViewModel"; } }


        /// <summary>
        /// Raised at the end of every caller state change, after the duration timer and finish-call
        /// checks have run, so listeners see the state those steps left behind.
        /// </summary>
        public event EventHandler OutgoingCallStateChanged;


        public bool IsMakingCall
        {
            get { return _clientCallStateManage.State == ClientCallerStateEnum.MakingCall; }
        }
        public bool HasInterpreter
        {
            get { return _clientCallService.CallInfo?.InterpreterInfo != null; }
        }

        public override string InterlocutorFullName
        {
            get
            {
                // Adds the "Redialing\n" prefix only while a redial is pending and the state
                // manager is Searching. A null name adds nothing, so with no interpreter the
                // result is either "Redialing\n" or an empty string.
                return (_clientCallService.RedialInfo != null && _clientCallStateManage.IsInState(ClientCallerStateEnum.Searching) ? "Redialing\n" : string.Empty)
                    + _clientCallService.CallInfo?.InterpreterInfo?.RequiredName;
            }
        }

        public override string InterlocutorImageKey
        {
            get { return _clientCallService.CallInfo?.InterpreterInfo?.ImageKey; }
        }

        public override string InterlocutorCompany
        {
            get { return _clientCallService.CallInfo?.InterpreterInfo?.CompanyName; }
        }

        public override double InterlocutorRating
        {
            // Falls back to 0 when there is no call info or no interpreter info.
            get { return _clientCallService.CallInfo?.InterpreterInfo?.Rating ?? 0; }
        }

        public string SearchTextFormated
        {
            get
            {
                // The text depends on whether interpreter info is already attached to the call:
                // with it, the note suggesting a new call; without it, the plain searching
                // message.
                if (_clientCallService.CallInfo?.InterpreterInfo != null)
                    return "NOTE: Interpreter may not be available yet.\n\nConsider cancelling the redial and making a new call.";
                else
                    return "Searching for an interpreter...";
            }
        }

        public override bool IsIncomingCall { get { return false; } }

        /// <summary>
        /// Shows the recording notice only when the membership for the call's client company
        /// announces recording or announces and records. It is false when there is no call info or no matching
        /// membership.
        /// </summary>
        public override bool ShowCallMayBeRecordedWarning
        {
            get
            {
                // Reads call info from the state manager, unlike the interpreter properties, which
                // read it from the call service.
                var clientCompanyAccountId = _clientCallStateManage.CallInfo?.ClientCompanyAccountId;
                if (clientCompanyAccountId != null)
                {
                    // Takes the first membership whose company account matches; any further
                    // matches are ignored.
                    var membership = _membershipService.GetMemberships().FirstOrDefault(x => x.CompanyAccountId == clientCompanyAccountId);
                    if (membership != null)
                    {
                        return membership.CallRecording == CallRecordingEnum.AnnounceOnly || membership.CallRecording == CallRecordingEnum.AnnounceAndRecord;
                    }
                }

                return false;
            }
        }

        public override string InterlocutorDeviceId
        {
            get
            {
                return _clientCallService.CallInfo?.InterpreterInfo?.DeviceId;
            }
        }

        public override bool InProgress { get { return _clientCallStateManage.State == ClientCallerStateEnum.InProgress; } }


        public ClientCallProcessViewModel(
           IValidationContainer validationContainer,
           IDialogStorage dialogs,
            IClientCallService clientService,
            IChatService chatService,
            IUserService userService,
            ILogService logService,
            IProcessStorage processStorage,
            IAppInfoService appInfoService,
            IUserServiceAuthController userServiceAuthController,
            IThirdPartyCallingService thirdPartyCallingService,
            IClientCallStateManager clientCallStateManage,
            IMembershipService membershipService,
            IImageStoreInfoService imageStoreInfoService,
            IPhoneNumberService phoneNumberService)
            : base(validationContainer, dialogs, userService, logService, processStorage, appInfoService, clientService, chatService, userServiceAuthController, thirdPartyCallingService, imageStoreInfoService, phoneNumberService)
        {
            _clientCallService = clientService;
            _clientCallStateManage = clientCallStateManage;
            _membershipService = membershipService;

            // Both values are computed once here and do not follow later changes to CallInfo. With
            // no call info, ServiceTypeFormated is null and LanguagesFormated becomes " > ",
            // because null values interpolate as empty text.
            ServiceTypeFormated = _clientCallService.CallInfo?.ServiceType.Name;
            LanguagesFormated = $"{_clientCallService.CallInfo?.LanguageFrom.EnglishName} > {_clientCallService.CallInfo?.LanguageTo.EnglishName}";
            // The subscription keeps this instance reachable from the state manager until Destroy
            // removes it.
            _clientCallStateManage.CallerStateChanged += ClientCallStateManageOnCallerStateChanged;
        }

        public override async Task Load()
        {
            await base.Load();
        }

        public override void Destroy()
        {
            // Unsubscribes before the base teardown so that no further state change reaches this
            // view model.
            _clientCallStateManage.CallerStateChanged -= ClientCallStateManageOnCallerStateChanged;
            base.Destroy();
        }

        public async Task RolloverVideoCall()
        {
            // When offline, the method returns without error and without calling the call service.
            if (!IsNetworkConnected)
                return;

            await _clientCallService.RolloverVideoCall();
        }

        public bool IsInSearchingState()
        {
            return _clientCallStateManage.IsInState(ClientCallerStateEnum.Searching);
        }
        public bool IsPersistentRolloverAvailable()
        {
            return _clientCallStateManage.IsInState(ClientCallerStateEnum.PersistentRolloverAvailable);
        }

        public bool IsInCallingState()
        {
            return _clientCallStateManage.State == ClientCallerStateEnum.Calling;
        }

        public bool IsInInProgressState()
        {
            return _clientCallStateManage.State == ClientCallerStateEnum.InProgress;
        }

        /// <summary>
        /// A call on this device in the Connecting or Online state is kept open.
        /// Otherwise the screen closes unless the call is Searching, Calling or InProgress.
        /// </summary>
        public virtual bool ShouldCloseOutgoingCall()
        {
            // CallInfo and IsCurrentDeviceCall are checked first, so the Connecting/Online
            // exception applies only to a call on this device.
            if (_clientCallStateManage.CallInfo != null
                && _clientCallStateManage.CallInfo.IsCurrentDeviceCall
                && (_clientCallStateManage.State == ClientCallerStateEnum.Connecting
                    || _clientCallStateManage.State == ClientCallerStateEnum.Online))
                return false;

            return !_clientCallStateManage.IsInState(ClientCallerStateEnum.Searching)
                && _clientCallStateManage.State != ClientCallerStateEnum.Calling
                && _clientCallStateManage.State != ClientCallerStateEnum.InProgress;
        }



        private void ClientCallStateManageOnCallerStateChanged(object sender, EventArgs e)
        {
            // Raised on every state change, whatever the new state, so bindings re-read
            // CanAddThirdParty.
            OnPropertyChanged("CanAddThirdParty");
            if (_clientCallStateManage.State == ClientCallerStateEnum.InProgress)
            {
                // Runs on every event received while the state is InProgress, not only on the
                // first transition into it.
                StartDurationTimer();
            }

            // IsFinishedCall stops FinishCall from running again once the call is already
            // finished.
            if (ShouldCloseOutgoingCall() && !IsFinishedCall)
                this.FinishCall(false);

            OutgoingCallStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
