/*
 * Tracks the caller side of a call with a Stateless state machine. Its triggers come from the call
 * service's CallStateChanged event and from a call-flow hub disconnect, and each transition is
 * republished as CallerStateChanged on the main thread. MakeCall and MakeScheduledCall only check
 * the user and permissions and then ask the call service to start a call; the state machine moves
 * later, when the service raises its event. Entry and exit actions register busy processes, run
 * the interpreter-search and video-to-audio rollover timers, and connect or disconnect chat while
 * a call is in progress. A completed call opens a rating dialog and raises CallCompleted.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using Stateless;
using Xamarin.Essentials;

using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using ChatServiceInterface = TORRINOR.Mobile.Domain.Services.Interfaces.IChatService;

namespace TORRINOR.Mobile.UIController.Managers {
    /// <summary>
    /// One instance serves both interfaces, so both see the same state machine, timers and events.
    /// </summary>
    public sealed class ClientCallStateManager: IClientCallStateManager, IAppCallStateManager {
        /// <summary>
        /// Fixed ids under which MakingCall and HangingUp register a process in the process
        /// storage; the matching exit actions remove the process by the same id.
        /// </summary>
        private const string MakeCallProcessId = "MakeCallProcessId";
        private const string HangUpProcessId = "HangUpProcessId";

        private readonly IValidationContainer _validationContainer;
        private readonly IProcessStorage _processStorage;
        private readonly IDialogStorage _dialogStorage;
        private readonly ICallRatingController _callRatingManager;
        private readonly IPermissionManager _permissionManager;
        private readonly IUpdatesService _updatesService;
        private readonly IClientCallService _clientCallService;
        private readonly IUserService _userService;
        private readonly IConnectionController _connectionController;
        private readonly ChatServiceInterface _chatService;
        private readonly IMembershipService _membershipService;

        /// <summary>
        /// States are ClientCallerStateEnum values and triggers are CallerModulePathEnum values. By
        /// default Stateless throws when a state fires a trigger it neither permits nor ignores, so
        /// each trigger that can arrive in a state must appear in that state's configuration below.
        /// </summary>
        private readonly StateMachine<ClientCallerStateEnum, CallerModulePathEnum> _stateMachine;

        /// <summary>
        /// System.Timers timers raise Elapsed on a pool thread, not the main thread. Each fires
        /// once in practice because its Elapsed handler stops it first.
        /// </summary>
        private readonly Timer _VRIRolloverTimeoutTimer = new Timer();
        private readonly Timer _interpreterSearchTimeoutTimer = new Timer();
        
        #region ICallStateManager
        public event EventHandler CallerStateChanged;
        /// <summary>
        /// This is the exact current state, so while in PersistentRolloverAvailable it reports that
        /// substate and not Searching.
        /// </summary>
        public ClientCallerStateEnum State => _stateMachine.State;
        public ClientCallInfoModel CallInfo => _clientCallService.CallInfo;

        /// <summary>
        /// Unlike a comparison with State, Stateless's IsInState also counts superstates, so
        /// IsInState(Searching) is true in PersistentRolloverAvailable.
        /// </summary>
        public bool IsInState(ClientCallerStateEnum state) {
            return _stateMachine.IsInState(state);
        }

        public Task<bool> MakeScheduledCall(bool isVideo, int clientCompanyAccountId) {
            return MakeCall(new CallConnectionParametersModel {
                IsScheduled = true, IsVideo = isVideo, ClientCompanyAccountId = clientCompanyAccountId
            });
        }

        /// <summary>
        /// Returns false with no message when the user is not authenticated or not enabled, or when
        /// a needed permission is missing; the camera is checked only for video. True only means
        /// the service accepted the request.
        /// </summary>
        public async Task<bool> MakeCall(CallConnectionParametersModel callParams) {
            if (!_userService.IsAuthenticated) {
                return false;
            }

            if (!_userService.CheckIfUserIsEnabled()) {
                return false;
            }

            var isAudioPermissionGranted = _permissionManager.CheckAudioPermission();
            if (isAudioPermissionGranted == false) {
                return false;
            }

            if (callParams.IsVideo) {
                var isCameraPermissionGranted = _permissionManager.CheckCameraPermission();
                if (isCameraPermissionGranted == false) {
                    return false;
                }
            }

            // A scheduled call takes priority over redial info. A redial passes RedialInfo in
            // place of the language, service type, gender and video fields, which only the plain
            // call sends.
            HubResponse response;
            if (callParams.IsScheduled) {
                response = await _clientCallService.MakeCallScheduledCall(callParams.ClientCompanyAccountId);
            } else {
                if (callParams.RedialInfo != null) {
                    response = await _clientCallService.MakeRedialCall(callParams.RedialInfo, callParams.FieldData, callParams.ClientCompanyAccountId);
                } else {
                    response = await _clientCallService.MakeCall(callParams.LanguageFromId,
                        callParams.LanguageToId,
                        callParams.ServiceTypeId, callParams.GenderToCall, callParams.IsVideo, callParams.FieldData, callParams.ClientCompanyAccountId);
                }
            }

            // A failed response with a blank error adds no message, so the caller only gets false.
            if (!response.Success && !string.IsNullOrWhiteSpace(response.Error)) {
                _validationContainer.Add(new ValidationMessage(response.Error));
            }

            return response.Success;
        }
        #endregion ICallStateManager

        #region IClientCallStateManager
        public event EventHandler CallCompleted;

        public ClientCallStateManager(IValidationContainer validationContainer,
            IProcessStorage processStorage,
            IDialogStorage dialogStorage,
            ICallRatingController callRatingManager,
            IPermissionManager permissionManager,
            IUpdatesService updatesService,
            IClientCallService clientCallService,
            IUserService userService,
            IConnectionController connectionController,
            ChatServiceInterface chatService,
            IMembershipService membershipService
        ) {

            _validationContainer = validationContainer;
            _processStorage = processStorage;
            _dialogStorage = dialogStorage;
            _callRatingManager = callRatingManager;
            _permissionManager = permissionManager;
            _updatesService = updatesService;
            _clientCallService = clientCallService;
            _userService = userService;
            _connectionController = connectionController;
            _chatService = chatService;
            _membershipService = membershipService;

            _VRIRolloverTimeoutTimer.Elapsed += VRIRolloverTimeoutTimerOnElapsed;
            _interpreterSearchTimeoutTimer.Elapsed += InterpreterSearchTimeoutTimerTimerOnElapsed;

            _updatesService.CallRated += UpdatesServiceOnCallRated;
            // Service state changes are fed straight into the state machine as triggers, so any
            // value the service raises must be configured for every state it can arrive in.
            _clientCallService.CallCompleted += ClientCallServiceOnCallCompleted;
            _clientCallService.CallStateChanged += ClientCallServiceOnCallStateChanged;
            _connectionController.CallFlowHubDisconnected += ConnectionControllerOnCallFlowHubDisconnected;
            
            // Starts Offline, and only Connect leaves it, moving to Connecting.
            _stateMachine = new StateMachine<ClientCallerStateEnum, CallerModulePathEnum>(ClientCallerStateEnum.Offline);
            // The callback runs on whichever thread fired the trigger, and it only queues work to
            // the main thread.
            _stateMachine.OnTransitioned(StateMachineOnTransitioned);

            // Offline ignores call triggers that can still arrive after a disconnect. Triggers not
            // listed here, such as Connected or CallLost, are rejected by Stateless.
            _stateMachine.Configure(ClientCallerStateEnum.Offline)
                .Ignore(CallerModulePathEnum.CallFlowHubDisconnected)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallAccepted)
                .Permit(CallerModulePathEnum.Connect, ClientCallerStateEnum.Connecting);

            // Connected leads to Online. The Restore triggers, CallSearchingForInterpreter and
            // CallIncoming jump straight to Searching, Calling or InProgress, so those states can
            // be entered without MakingCall having run.
            _stateMachine.Configure(ClientCallerStateEnum.Connecting)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallAccepted)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.CallLost)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.Connected, ClientCallerStateEnum.Online)
                .Permit(CallerModulePathEnum.RestoreCalling, ClientCallerStateEnum.Searching)
                .Permit(CallerModulePathEnum.CallSearchingForInterpreter, ClientCallerStateEnum.Calling)
                .Permit(CallerModulePathEnum.RestoreInProgress, ClientCallerStateEnum.InProgress)
                .Permit(CallerModulePathEnum.CallIncoming, ClientCallerStateEnum.Searching);

            // Online is the idle connected state, and only MakeCall and CallIncoming begin call
            // handling from here.
            _stateMachine.Configure(ClientCallerStateEnum.Online)
                .Ignore(CallerModulePathEnum.Connected)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.CallLost)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallAccepted)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallIncoming, ClientCallerStateEnum.Searching)
                .Permit(CallerModulePathEnum.MakeCall, ClientCallerStateEnum.MakingCall);

            // HangUp has no entry here, so Stateless rejects it while a call is being made.
            // Outcomes other than those leading to Searching or Calling send the caller back to
            // Connecting.
            _stateMachine.Configure(ClientCallerStateEnum.MakingCall)
                .OnEntry(OnBeginMakingCall)
                .OnExit(OnEndMakingCall)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Ignore(CallerModulePathEnum.Connected)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallIncoming, ClientCallerStateEnum.Searching)
                .Permit(CallerModulePathEnum.CallMadeForInterpreter, ClientCallerStateEnum.Calling)
                .Permit(CallerModulePathEnum.CallAccepted, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallLost, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallFailedToConnect, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallConnected, ClientCallerStateEnum.Connecting);

            // Leaving Searching for any state other than its substate runs OnEndSearching, which
            // stops both timers. MakeCall is permitted here and re-enters MakingCall.
            _stateMachine.Configure(ClientCallerStateEnum.Searching)
                .OnEntry(OnBeginSearching)
                .OnExit(OnEndSearching)
                .Ignore(CallerModulePathEnum.Connected)
                .Ignore(CallerModulePathEnum.CallIncoming)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.CallAccepted)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallLost, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallConnected, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallMadeForInterpreter, ClientCallerStateEnum.Calling)
                .Permit(CallerModulePathEnum.HangUp, ClientCallerStateEnum.HangingUp)
                .Permit(CallerModulePathEnum.MakeCall, ClientCallerStateEnum.MakingCall)
                .Permit(CallerModulePathEnum.EnablePersistentRollover, ClientCallerStateEnum.PersistentRolloverAvailable);

            // As a substate, PersistentRolloverAvailable resolves triggers through Searching's
            // configuration. Moving into it from Searching runs neither OnEndSearching nor
            // OnBeginSearching, so the interpreter search timer keeps counting.
            _stateMachine.Configure(ClientCallerStateEnum.PersistentRolloverAvailable)
                .SubstateOf(ClientCallerStateEnum.Searching);

            // InControl is the only path from Calling into InProgress, while acceptance or loss of
            // the call returns to Connecting.
            _stateMachine.Configure(ClientCallerStateEnum.Calling)
                .Ignore(CallerModulePathEnum.RestoreCalling)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.Connected)
                .Ignore(CallerModulePathEnum.CallIncoming)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallAccepted, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallLost, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.InControl, ClientCallerStateEnum.InProgress)
                .Permit(CallerModulePathEnum.HangUp, ClientCallerStateEnum.HangingUp);

            // Both completion triggers end in Connecting, where Connected then brings the caller
            // back to Online.
            _stateMachine.Configure(ClientCallerStateEnum.InProgress)
                .OnEntry(OnBeginInProgress)
                .OnExit(OnEndInProgress)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.HangUp, ClientCallerStateEnum.HangingUp)
                .Permit(CallerModulePathEnum.CallCompletedSuccessfully, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedWithIssues, ClientCallerStateEnum.Connecting);

            // HangingUp treats every call outcome, InControl included, as the end of the call and
            // returns to Connecting. A repeated HangUp is ignored.
            _stateMachine.Configure(ClientCallerStateEnum.HangingUp)
                .Ignore(CallerModulePathEnum.HangUp)
                .OnEntry(OnBeginHangingUp)
                .OnExit(OnEndHangingUp)
                .Ignore(CallerModulePathEnum.MakeCall)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, ClientCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallConnected, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallLost, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallMadeForInterpreter, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallAccepted, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.InControl, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedSuccessfully, ClientCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedWithIssues, ClientCallerStateEnum.Connecting);
        }

        /// <summary>
        /// The process is added on entry and removed on exit, so it exists only while the state
        /// lasts, whichever trigger ends it.
        /// </summary>
        private void OnBeginMakingCall() {
            _processStorage.TryToAddProcess(this, MakeCallProcessId, true);
        }

        private void OnEndMakingCall() {
            _processStorage.Remove(MakeCallProcessId);
        }

        /// <summary>
        /// Both timeouts are in seconds, since the start methods multiply by 1000, and the time
        /// already passed is subtracted. For example, Timeout 60 with ActualTimePassed 15 starts a
        /// 45 second countdown, an interval of 45000 ms. Timers start only for calls made from this
        /// device.
        /// </summary>
        private void OnBeginSearching() {
            if (CallInfo != null && CallInfo.IsCurrentDeviceCall && CallInfo.Timeout > 0) {
                StartInterpreterSearchTimer(CallInfo.Timeout - (int)CallInfo.ActualTimePassed);
            }
            // Rollover is offered only for video calls that are not redials and have a positive
            // VRIRolloverTimeout. A null timeout fails the > 0 test, so .Value is read only when a
            // value exists.
            if (CallInfo != null && CallInfo.IsCurrentDeviceCall && CallInfo.IsVideo && CallInfo.VRIRolloverTimeout > 0 && CallInfo.RedialInfo == null) {
                StartVRIRolloverTimeoutTimer(CallInfo.VRIRolloverTimeout.Value - (int)CallInfo.ActualTimePassed);
            }
        }

        /// <summary>
        /// Runs on every exit from Searching, including an exit from its substate, and closes a
        /// rollover dialog that is still open.
        /// </summary>
        private void OnEndSearching() {
            StopInterpreterSearchTimer();
            StopVRIRolloverTimeoutTimer();
            _dialogStorage.Find("VRIRolloverDialogId")?.Close();
            
            // Shows a not-available notice naming the call's AccountUniqueId when the call info
            // marks the redial as refused.
            if (CallInfo != null && CallInfo.IsRedialRefused) {
                OkDialogModel.GetOrCreate("InterpreterNotAvailableDialogId")
                    .Show($"Call {CallInfo.AccountUniqueId}", $"Interpreter is not available to take the call {CallInfo.AccountUniqueId}.");
            }
        }

        private void OnBeginInProgress() {
            ConnectChatService();
        }

        private void OnEndInProgress() {
            DisconnectChatService();
        }
        
        private void OnBeginHangingUp() {
            _processStorage.TryToAddProcess(this, HangUpProcessId, true);
        }

        private void OnEndHangingUp() {
            _processStorage.Remove(HangUpProcessId);
        }

        /// <summary>
        /// Returns early when the timer is running, so a second start does not reset the remaining
        /// time; zero or less starts nothing. Setting Enabled to true already starts the timer, and
        /// assigning Interval afterwards restarts the count from the new value.
        /// </summary>
        private void StartVRIRolloverTimeoutTimer(int timeout) {
            if (_VRIRolloverTimeoutTimer.Enabled) {
                return;
            }
            
            if (timeout <= 0) {
                return;
            }
            
            _VRIRolloverTimeoutTimer.Enabled = true;
            _VRIRolloverTimeoutTimer.Interval = timeout * 1000;
            _VRIRolloverTimeoutTimer.Start();
        }

        private void StartInterpreterSearchTimer(int timeout) {
            if (_interpreterSearchTimeoutTimer.Enabled) {
                return;
            }
            
            if (timeout <= 0) {
                return;
            }
            
            _interpreterSearchTimeoutTimer.Enabled = true;
            _interpreterSearchTimeoutTimer.Interval = timeout * 1000;
            _interpreterSearchTimeoutTimer.Start();
        }

        /// <summary>
        /// The Elapsed handlers test Enabled being false to drop a tick that arrives after the
        /// timer was stopped.
        /// </summary>
        private void StopVRIRolloverTimeoutTimer() {
            if (!_VRIRolloverTimeoutTimer.Enabled) {
                return;
            }

            _VRIRolloverTimeoutTimer.Stop();
            _VRIRolloverTimeoutTimer.Enabled = false;
        }

        private void StopInterpreterSearchTimer() {
            if (!_interpreterSearchTimeoutTimer.Enabled) {
                return;
            }

            _interpreterSearchTimeoutTimer.Stop();
            _interpreterSearchTimeoutTimer.Enabled = false;
        }

        /// <summary>
        /// Chat is connected only when this device placed the call and an interpreter is assigned.
        /// It is keyed by call id, the current user's account id and the default membership's
        /// CompanyAccountId. Because the method is async void, the entry action returns before the
        /// connect finishes.
        /// </summary>
        private async void ConnectChatService() {
            if (CallInfo != null && CallInfo.IsCurrentDeviceCall && CallInfo.InterpreterInfo != null) {
                var defaultMembership = _membershipService.GetDefaultMembership();
                var companySearchCriteria = defaultMembership.CompanyAccountId;
                await _chatService.Connect(CallInfo.CallId, _userService.CurrentUser.UserAccountId, companySearchCriteria);
            }
        }

        /// <summary>
        /// Runs on every exit from InProgress, even when ConnectChatService connected nothing.
        /// </summary>
        private void DisconnectChatService() {
            _chatService.Disconnect();
            _chatService.Reset();
        }

        /// <summary>
        /// Runs on a timer thread. Because it checks for the exact Searching state, a timeout in
        /// PersistentRolloverAvailable does nothing. The message and TimeoutSearchingState are
        /// queued to the main thread.
        /// </summary>
        private void InterpreterSearchTimeoutTimerTimerOnElapsed(object sender, ElapsedEventArgs e) {
            if (!_interpreterSearchTimeoutTimer.Enabled) {
                return;
            }
            
            StopInterpreterSearchTimer();

            if (State != ClientCallerStateEnum.Searching) {
                return;
            }

            MainThread.BeginInvokeOnMainThread(() => {
                _validationContainer.Add(new ValidationMessage("No interpreters available. Please try again later."));
                _clientCallService.TimeoutSearchingState();
            });
        }

        /// <summary>
        /// Asks the rollover question once per search. Yes asks the call service to roll the video
        /// call over, and No moves into PersistentRolloverAvailable. Both actions check the state
        /// again because it can change while the dialog is open.
        /// </summary>
        private void VRIRolloverTimeoutTimerOnElapsed(object sender, ElapsedEventArgs e) {
            if (!_VRIRolloverTimeoutTimer.Enabled) {
                return;
            }
            
            StopVRIRolloverTimeoutTimer();

            if (State != ClientCallerStateEnum.Searching) {
                return;
            }

            ConfirmationDialogModel.Create("VRIRolloverDialogId").Show("Rollover your Video call to Audio?", "Click Yes to Automatically Dial", async () => {
                if (State != ClientCallerStateEnum.Searching) {
                    return;
                }

                await _clientCallService.RolloverVideoCall();
            }, "Yes", () => {
                if (State != ClientCallerStateEnum.Searching) {
                    return;
                }
                
                _stateMachine.Fire(CallerModulePathEnum.EnablePersistentRollover);
            }, "No");
        }

        /// <summary>
        /// A rating reported by the updates service removes the rating dialog by its id.
        /// </summary>
        private void UpdatesServiceOnCallRated(object sender, CallRateModel e) {
            _dialogStorage.Drop("CallRateDialogId");
        }

        /// <summary>
        /// The rating dialog is shown before CallCompleted is raised, on the thread that raised the
        /// service event.
        /// </summary>
        private void ClientCallServiceOnCallCompleted(object sender, CallForRateModel e) {
            CallRateDialogModel.GetOrCreate().Show(e.CallId, _callRatingManager);
            CallCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The service's value is fired unchanged, so a trigger the current state does not list
        /// makes Stateless throw here, on the service's event thread.
        /// </summary>
        private void ClientCallServiceOnCallStateChanged(object sender, CallerModulePathEnum e) {
            _stateMachine.Fire(e);
        }

        private void ConnectionControllerOnCallFlowHubDisconnected(object sender, EventArgs e) {
            // Every state permits CallFlowHubDisconnected except Offline itself, which ignores it, so a hub
            // disconnect always ends in Offline.
            _stateMachine.Fire(CallerModulePathEnum.CallFlowHubDisconnected);
        }

        /// <summary>
        /// Because logging and the event are queued to the main thread, another transition may
        /// already have happened when a handler reads State. The event carries no source or
        /// destination.
        /// </summary>
        private void StateMachineOnTransitioned(StateMachine<ClientCallerStateEnum, CallerModulePathEnum>.Transition transition) {
            MainThread.BeginInvokeOnMainThread(() => {
                LogHelper.Call(nameof(ClientCallStateManager), nameof(StateMachineOnTransitioned), $"From: {transition.Source}, To: {transition.Destination}");
                CallerStateChanged?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion IClientCallStateManager
    }
}
