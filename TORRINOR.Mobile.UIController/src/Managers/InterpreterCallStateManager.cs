/*
 * Tracks the interpreter app's call state with a Stateless state machine and raises
 * CallerStateChanged on the main thread after each transition. Triggers come from two places: the
 * interpreter call service's CallStateChanged event and the connection controller's hub-disconnect
 * event. Each state permits some triggers and ignores others. Its entry and exit actions dismiss
 * the incoming-call notification, connect or tear down the chat service, hold a hang-up process,
 * or drop the rating dialog. Call completion is handled outside the machine: it shows the rating
 * dialog and raises CallCompleted. CallFlowHubDisconnected sends every state except Offline to
 * Offline.
 */
using System;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Stateless;
using Xamarin.Essentials;
using DeviceType = TORRINOR.Mobile.Common.Enums.DeviceType;

namespace TORRINOR.Mobile.UIController.Managers
{
    public sealed class InterpreterCallStateManager : IInterpreterCallStateManager
    {
        #region Consts

        /// <summary>
        /// Key under which OnBeginHangingUp registers the hang-up process and OnEndHangingUp
        /// removes it, so both calls must use this same value.
        /// </summary>
        private const string HangUpProcessId = "HangUpProcessId";

        #endregion

        #region Fields

        private readonly IDialogStorage _dialogStorage;
        private readonly ICallRatingController _callRatingManager;
        private readonly IUpdatesService _updatesService;
        private readonly ICallService _callService;
        private readonly IInterpreterCallService _interpreterCallService;
        private readonly IChatService _chatService;
        private readonly IConnectionController _connectionController;
        private readonly IProcessStorage _processStorage;

        #endregion

        /// <summary>
        /// Read live from the interpreter call service on each access. Entry and exit actions
        /// therefore see whatever call the service holds at transition time, and they must allow
        /// for null.
        /// </summary>
        public InterpreterCallInfoModel CallInfo => _interpreterCallService.CallInfo;

        /// <summary>
        /// StateMachine for interpreter app call routine
        /// NOTE: for the time being it's not suitable to set base class hierarchy for this state machine for several reasons
        /// 1. call flow depends on role (client or interpreter)
        /// 2. are different calls (outbound, vri, VPI) and flow is different
        /// 3. different dependancies and needs for committing differnt actions
        /// </summary>
        private readonly StateMachine<InterpreterCallerStateEnum, CallerModulePathEnum> _stateMachine;

        /// <summary>
        /// Read straight from the machine, so it may already differ from the state that raised a
        /// pending CallerStateChanged.
        /// </summary>
        public InterpreterCallerStateEnum State => _stateMachine.State;

        /// <summary>
        /// Raised with empty args after every real transition; subscribers read State to learn the
        /// new value.
        /// </summary>
        public event EventHandler CallerStateChanged;

        /// <summary>
        /// Raised when the call service reports a completed call, right after the rating dialog is
        /// shown, whatever state the machine is in.
        /// </summary>
        public event EventHandler CallCompleted;


        #region Constructors

        public InterpreterCallStateManager(IDialogStorage dialogStorage,
            ICallRatingController callRatingManager,
            IUpdatesService updatesService,
            IInterpreterCallService interpreterCallService,
            ICallService callService,
            IChatService chatService,
            IConnectionController connectionController,
            IProcessStorage processStorage)
        {
            _dialogStorage = dialogStorage;
            _callRatingManager = callRatingManager;
            _updatesService = updatesService;
            _interpreterCallService = interpreterCallService;
            _callService = callService;
            _chatService = chatService;
            _connectionController = connectionController;
            _processStorage = processStorage;

            // These subscriptions are the only inputs. Service state changes and hub disconnects
            // fire triggers, call completion shows the rating dialog, and a rating reported
            // through updates drops that dialog.
            _updatesService.CallRated += UpdatesServiceOnCallRated;
            _interpreterCallService.CallCompleted += InterpreterCallServiceOnCallCompleted;
            _interpreterCallService.CallStateChanged += InterpreterCallServiceOnCallStateChanged;
            _connectionController.CallFlowHubDisconnected += ConnectionControllerOnCallFlowHubDisconnected;

            _stateMachine = new StateMachine<InterpreterCallerStateEnum, CallerModulePathEnum>(InterpreterCallerStateEnum.Offline);
            // Registered before any state is configured; it applies to every transition of every
            // state.
            _stateMachine.OnTransitioned(StateMachineOnTransitioned);

            // Offline can only move to Connecting or to Incoming; hang-up and late call-end paths
            // are ignored so that late server events cannot throw.
            _stateMachine.Configure(InterpreterCallerStateEnum.Offline)
                .OnEntry(OnBeginOffline)
                .OnExit(OnEndOffline)
                .Ignore(CallerModulePathEnum.CallFlowHubDisconnected)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.ScheduledCallsAvailableChanged)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallLost)
                .Permit(CallerModulePathEnum.Connect, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallIncoming, InterpreterCallerStateEnum.Incoming);

            // Most call-end paths land in Connecting. From here Connected goes to Online, the
            // Restore triggers rebuild an active call's state, and CallIncoming goes straight to
            // Incoming. Connecting has no entry or exit actions, so passing through it only logs
            // and raises CallerStateChanged.
            _stateMachine.Configure(InterpreterCallerStateEnum.Connecting)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallLost)
                .Ignore(CallerModulePathEnum.ScheduledCallsAvailableChanged)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.CallTakenByOther)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.Connected, InterpreterCallerStateEnum.Online)
                .Permit(CallerModulePathEnum.RestoreIncoming, InterpreterCallerStateEnum.Incoming)
                .Permit(CallerModulePathEnum.RestoreCalling, InterpreterCallerStateEnum.Calling)
                .Permit(CallerModulePathEnum.RestoreInProgress, InterpreterCallerStateEnum.InProgress)
                .Permit(CallerModulePathEnum.CallIncoming, InterpreterCallerStateEnum.Incoming);

            // Call-end paths send Calling back to Connecting so that the real state is
            // re-derived instead of being kept while stale.
            _stateMachine.Configure(InterpreterCallerStateEnum.Calling)
                .OnEntry(OnEntryCalling)
                .OnExit(OnExitCalling)
                .Ignore(CallerModulePathEnum.RestoreIncoming)
                .Ignore(CallerModulePathEnum.ScheduledCallsAvailableChanged)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallLost, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallTakenByOther, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallFailedToConnect, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallConnected, InterpreterCallerStateEnum.InProgress)
                .Permit(CallerModulePathEnum.HangUp, InterpreterCallerStateEnum.HangingUp);

            // Online waits for a call: only CallIncoming or a hub disconnect leave it, and
            // leftover call-end or hang-up triggers are ignored.
            _stateMachine.Configure(InterpreterCallerStateEnum.Online)
                .OnEntry(OnBeginOnline)
                .OnExit(OnEndOnline)
                .Ignore(CallerModulePathEnum.Connected)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.CallTakenByOther)
                .Ignore(CallerModulePathEnum.CallCompletedWithIssues)
                .Ignore(CallerModulePathEnum.CallCompletedSuccessfully)
                .Ignore(CallerModulePathEnum.CallLost)
                .Ignore(CallerModulePathEnum.ScheduledCallsAvailableChanged)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallIncoming, InterpreterCallerStateEnum.Incoming);

            // Every way out of Incoming except CallAccepted, which goes to Calling, returns to
            // Connecting. For example, CallTakenByOther runs OnEndCallIncoming with destination
            // Connecting and then lands in Connecting.
            _stateMachine.Configure(InterpreterCallerStateEnum.Incoming)
                .OnEntry(OnBeginCallIncoming)
                .OnExit(OnEndCallIncoming)
                .Ignore(CallerModulePathEnum.Connect)
                .Ignore(CallerModulePathEnum.RestoreIncoming)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallTakenByOther, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallRefused, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallFailedToConnect, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedWithIssues, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedSuccessfully, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallLost, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallAccepted, InterpreterCallerStateEnum.Calling);

            // InProgress ignores only Connect; firing any other trigger it does not list, such
            // as CallRefused, throws.
            _stateMachine.Configure(InterpreterCallerStateEnum.InProgress)
                .OnEntry(OnBeginCallInProgress)
                .OnExit(OnEndCallInProgress)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.HangUp, InterpreterCallerStateEnum.HangingUp)
                .Permit(CallerModulePathEnum.CallCompletedWithIssues, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedSuccessfully, InterpreterCallerStateEnum.Connecting);

            // HangingUp absorbs repeated HangUp triggers. It sends each later call outcome to
            // Connecting, including a CallAccepted or CallConnected that arrives after the
            // hang-up.
            _stateMachine.Configure(InterpreterCallerStateEnum.HangingUp)
                .OnEntry(OnBeginHangingUp)
                .OnExit(OnEndHangingUp)
                .Ignore(CallerModulePathEnum.HangUp)
                .Ignore(CallerModulePathEnum.ScheduledCallsAvailableChanged)
                .Ignore(CallerModulePathEnum.Connect)
                .Permit(CallerModulePathEnum.CallFlowHubDisconnected, InterpreterCallerStateEnum.Offline)
                .Permit(CallerModulePathEnum.CallRefused, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallTakenByOther, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallAccepted, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallLost, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallConnected, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedWithIssues, InterpreterCallerStateEnum.Connecting)
                .Permit(CallerModulePathEnum.CallCompletedSuccessfully, InterpreterCallerStateEnum.Connecting);

            // Stateless does not run OnEntry for the initial Offline state. The notification is
            // therefore dismissed here directly, and on every device type, not only on phones.
            HideIncomingCallNotification();
        }

        #endregion

        #region State Machine Handlers

        /// <summary>
        /// Only phones dismiss the notification on going Offline; on other device types the
        /// incoming-call notification survives a hub disconnect.
        /// </summary>
        private void OnBeginOffline()
        {
            if (ApplicationSettings.DeviceType == DeviceType.Android || ApplicationSettings.DeviceType == DeviceType.IOS)
            {
                HideIncomingCallNotification();
            }
        }

        private void OnEndOffline()
        {
        }

        /// <summary>
        /// Entering Online dismisses any leftover incoming-call notification on every device type.
        /// </summary>
        private void OnBeginOnline()
        {
            HideIncomingCallNotification();
        }

        private void OnEndOnline()
        {

        }

        /// <summary>
        /// A new incoming call closes any rating dialog still open for the previous call.
        /// </summary>
        private void OnBeginCallIncoming()
        {
            _dialogStorage.Drop("CallRateDialogId");
        }

        /// <summary>
        /// On phones, leaving Incoming always dismisses the notification, whatever the destination
        /// state.
        /// </summary>
        private void OnEndCallIncoming(StateMachine<InterpreterCallerStateEnum, CallerModulePathEnum>.Transition transition)
        {
            if (ApplicationSettings.DeviceType == DeviceType.Android || ApplicationSettings.DeviceType == DeviceType.IOS)
            {
                HideIncomingCallNotification();
            }
            else
            {
                // On non-phone devices the notification stays while this device takes the call,
                // and is also kept if the call service is disconnected. A null CallInfo counts as
                // another device.
                if ((transition.Destination != InterpreterCallerStateEnum.InProgress && transition.Destination != InterpreterCallerStateEnum.Calling) || CallInfo?.IsCurrentDeviceCall != true)
                {
                    if (_interpreterCallService.IsConnected)
                    {
                        HideIncomingCallNotification();
                    }
                }
            }
        }

        /// <summary>
        /// When another device took the call, or CallInfo is null, the notification is dismissed on
        /// entry; on the accepting device it is left in place.
        /// </summary>
        private void OnEntryCalling()
        {
            if (CallInfo?.IsCurrentDeviceCall != true)
            {
                HideIncomingCallNotification();
            }
        }

        private void OnExitCalling()
        {

        }

        /// <summary>
        /// Chat is connected only for a call on this device; for a call taken elsewhere, the
        /// notification is dismissed instead.
        /// </summary>
        private void OnBeginCallInProgress()
        {
            if (CallInfo?.IsCurrentDeviceCall == true)
            {
                ConnectChatService();
            }
            else
            {
                HideIncomingCallNotification();
            }
        }

        /// <summary>
        /// Chat is torn down on every exit from InProgress. Leaving for Offline skips the dismissal
        /// here, and OnBeginOffline then dismisses the notification only on phones.
        /// </summary>
        private void OnEndCallInProgress(StateMachine<InterpreterCallerStateEnum, CallerModulePathEnum>.Transition transition)
        {
            DisconnectChatService();

            if (transition.Destination != InterpreterCallerStateEnum.Offline)
            {
                HideIncomingCallNotification();
            }
        }


        /// <summary>
        /// Added on entry; OnEndHangingUp removes it whichever trigger leaves the state, including
        /// a hub disconnect to Offline.
        /// </summary>
        private void OnBeginHangingUp()
        {
            _processStorage.TryToAddProcess(this, HangUpProcessId, true);
        }

        private void OnEndHangingUp()
        {
            _processStorage.Remove(HangUpProcessId);
        }

        #endregion

        /// <summary>
        /// Every notification dismissal in this class goes through this single call to the call
        /// service.
        /// </summary>
        private void HideIncomingCallNotification()
        {
            _callService.DismissIncomingCallNotification();
        }

        /// <summary>
        /// Being async void, the entry action returns without waiting for the chat connection. The
        /// connect needs both the call id and the client's user account id, so a missing ClientInfo
        /// skips it.
        /// </summary>
        private async void ConnectChatService()
        {
            if (CallInfo != null && CallInfo.IsCurrentDeviceCall && CallInfo.ClientInfo != null)
            {
                await _chatService.Connect(CallInfo.CallId, CallInfo.ClientInfo.UserAccountId);
            }
        }

        /// <summary>
        /// Runs Disconnect and then Reset, in that order, whichever state the call leaves
        /// InProgress for.
        /// </summary>
        private void DisconnectChatService()
        {
            _chatService.Disconnect();
            _chatService.Reset();
        }

        /// <summary>
        /// A rating reported by the updates service closes the same dialog that call completion
        /// opens.
        /// </summary>
        private void UpdatesServiceOnCallRated(object sender, CallRateModel e)
        {
            _dialogStorage.Drop("CallRateDialogId");
        }

        /// <summary>
        /// Shows the rating dialog for the completed call's id, with the rating controller that
        /// sends or dismisses the rating, then raises CallCompleted.
        /// </summary>
        private void InterpreterCallServiceOnCallCompleted(object sender, CallForRateModel e)
        {
            CallRateDialogModel.GetOrCreate().Show(e.CallId, _callRatingManager);
            CallCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fire throws for a trigger the current state neither permits nor ignores. Each state's
        /// list must therefore cover every path the service can raise while the machine is in that
        /// state.
        /// </summary>
        private void InterpreterCallServiceOnCallStateChanged(object sender, CallerModulePathEnum e)
        {
            // Example on a phone. From Online, CallIncoming goes to Incoming and drops the rating
            // dialog. CallAccepted goes to Calling and dismisses the notification on leaving
            // Incoming. CallConnected goes to InProgress and connects chat. HangUp goes to
            // HangingUp, tears down chat and adds the process. CallCompletedSuccessfully goes to
            // Connecting and removes the process.
            _stateMachine.Fire(e);
        }

        /// <summary>
        /// A hub disconnect moves every state except Offline to Offline; in Offline the trigger is
        /// ignored.
        /// </summary>
        private void ConnectionControllerOnCallFlowHubDisconnected(object sender, EventArgs e)
        {
            _stateMachine.Fire(CallerModulePathEnum.CallFlowHubDisconnected);
        }

        private void StateMachineOnTransitioned(StateMachine<InterpreterCallerStateEnum, CallerModulePathEnum>.Transition transition)
        {
            // Moves the log line and the event onto the main thread, so UI subscribers of
            // CallerStateChanged can run whichever thread fired the trigger. Ignored triggers make
            // no transition and reach neither.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(nameof(InterpreterCallStateManager), nameof(StateMachineOnTransitioned), $"From: {transition.Source}, To: {transition.Destination}");

                CallerStateChanged?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
