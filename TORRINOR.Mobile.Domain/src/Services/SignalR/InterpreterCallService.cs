/*
 * Drives the interpreter side of a call over a SignalR hub whose connection comes from
 * SignalRServiceBase. Server pushes arrive through the handlers registered in InitHubHandlers, and
 * most are marshalled to the main thread. There ChangeStateHandler updates the held CallInfo and
 * access token and raises CallStateChanged. Outgoing requests pass through Invoke, which turns any
 * failure into an unsuccessful HubResponse and drops the connection. Terminal states clear the
 * held call through RestoreCall, which then asks the server to resend the current state.
 */
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Base;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services.SignalR
{
    /// <summary>
    /// Interpreter side of the call flow over the interpreterHub: availability, incoming calls and
    /// the calls in progress. Built in the pattern of ClientCallService.
    /// </summary>
    public class InterpreterCallService : SignalRServiceBase, IInterpreterCallService
    {
        #region Events

        /// <summary>
        /// Raised directly on the hub callback thread, unlike CallCompleted and VideoClientIsReady,
        /// which are marshalled to the main thread.
        /// </summary>
        public event EventHandler<ThirdPartyDialDTO> ThirdPartyDialUpdated;

        /// <summary>
        /// Raised on the main thread with the model the server sent, which may be null.
        /// </summary>
        public event EventHandler<CallForRateModel> CallCompleted;

        /// <summary>
        /// Raised from several places. ChangeStateHandler raises it on the main thread for
        /// non-terminal states and RestoreCall for terminal ones. GoOnline and HangupCall raise it
        /// on whatever thread runs them.
        /// </summary>
        public event EventHandler<CallerModulePathEnum> CallStateChanged;

        public event EventHandler VideoClientIsReady;

        #endregion


        #region Properties

        /// <summary>
        /// The call this device holds, set by ChangeStateHandler and cleared by ResetCall. While it
        /// is null, the call actions return early or report failure without contacting the hub.
        /// </summary>
        public InterpreterCallInfoModel CallInfo { get; private set; }

        public DateTime ConnectedToRoomAt { get; set; }

        /// <summary>
        /// Kept across calls: a CallIncoming without a token leaves the previous value, and
        /// ResetCall does not clear it.
        /// </summary>
        public string TwilioAccessToken { get; private set; }

        /// <summary>
        /// Last third-party dial state pushed by the server, replaced whole on each update.
        /// </summary>
        public ThirdPartyDialDTO ThirdPartyDial { get; private set; }

        #endregion


        #region OverridesEvents

        protected override string Tag => "InterpreterCallService";

        protected override string HubName => Settings.InterpreterSignalRHub;

        /// <summary>
        /// Explicit interface member that exposes the same CallInfo through its base type.
        /// </summary>
        CallInfoModelBase ICallFlowService.CallInfo => CallInfo;

        #endregion


        #region LifeCycle

        public InterpreterCallService(IAppInfoService appInfoService, IUserService userService) : base(appInfoService, userService)
        {
        }

        #endregion


        #region Init

        /// <summary>
        /// Registers these handlers after the base ones; each string must match the method name the
        /// server invokes.
        /// </summary>
        protected override void InitHubHandlers()
        {
            base.InitHubHandlers();
            HubConnection.On("areYouAlive", () => AreYouAliveHandler());
            HubConnection.On<CallForRateModel>("callCompleted", x => CallCompletedHandler(x));
            HubConnection.On<CallerStateModel<InterpreterCallInfoModel>>("changeState", x => ChangeStateHandler(x));
            HubConnection.On<ThirdPartyDialDTO>("updateThirdPartyDial", UpdateThirdPartyDialHandler);
            HubConnection.On("videoClientIsReady", VideoClientIsReadyHandler);
        }

        #endregion


        #region Overrides

        /// <summary>
        /// GoOnline is async void and not awaited, so Connect returns before the server has
        /// acknowledged the device.
        /// </summary>
        public override async Task Connect()
        {
            await base.Connect();
            if (!IsConnected)
                return;
            // Tells the server this device is connected; it answers with changeState.
            GoOnline();
        }

        #endregion


        #region Public

        /// <summary>
        /// Toggles availability for on-demand calls; the server answers on the updates hub with
        /// goOnline or goOffline. The hub is connected first when it is not.
        /// </summary>
        public async Task SwitchEnabled()
        {
            LogHelper.Call(Tag, nameof(SwitchEnabled));
            // Connect fires GoOnline, so a reconnect here starts GoOnline before SwitchEnabled is
            // invoked, with no ordering between the two. If the hub is still disconnected
            // afterwards, Invoke is attempted anyway and any exception is caught there.
            if (!IsConnected)
                await Connect();
            await Invoke("SwitchEnabled");
        }

        /// <summary>
        /// Tells the hub the video client is ready; the response is not examined.
        /// </summary>
        public async Task TwilioClientReady()
        {
            LogHelper.Call(Tag, nameof(TwilioClientReady), $"CallId: {CallInfo?.CallId}");
            await Invoke("TwilioClientReady");
        }

        /// <summary>
        /// With no held call, it returns an unsuccessful response without contacting the hub.
        /// </summary>
        public async Task<HubResponse> PickCall()
        {
            LogHelper.Call(Tag, nameof(PickCall), $"CallId: {CallInfo?.CallId}");
            var callId = CallInfo?.CallId;
            if (callId == null)
                return new HubResponse { Success = false };
            return await Invoke("PickCall", callId.Value);
        }

        /// <summary>
        /// Uses the same guard as PickCall, but a missing call or a failed refusal is silent.
        /// </summary>
        public async Task RefuseCall()
        {
            LogHelper.Call(Tag, nameof(RefuseCall), $"CallId: {CallInfo?.CallId}");
            var callId = CallInfo?.CallId;
            if (callId == null)
                return;
            await Invoke("RefuseCall", callId.Value);
        }

        /// <summary>
        /// Takes an explicit call id, so it does not depend on CallInfo being set.
        /// </summary>
        public async Task PickCallWhenConnected(int callId)
        {
            LogHelper.Call(Tag, nameof(PickCallWhenConnected), $"CallId: {callId}");
            await Invoke("PickCallWhenConnected", callId);
        }

        public async Task RefuseCallWhenConnected(int callId)
        {
            LogHelper.Call(Tag, nameof(RefuseCallWhenConnected), $"CallId: {callId}");
            await Invoke("RefuseCallWhenConnected", callId);
        }

        public async Task HangupCall()
        {
            LogHelper.Call(Tag, nameof(HangupCall), $"CallId: {CallInfo?.CallId}");
            var callId = CallInfo?.CallId;
            if (callId == null)
                return;
            // HangUp is raised before the server answers; a failure then switches to
            // CallCompletedWithIssues.
            CallStateChanged?.Invoke(this, CallerModulePathEnum.HangUp);

            // A failed hang-up also clears CallInfo and asks the server to resend state through
            // RestoreCall.
            var result = await Invoke("HangupCall", callId.Value);
            if (!result.Success)
                RestoreCall(CallerModulePathEnum.CallCompletedWithIssues);
        }

        /// <summary>
        /// Clears only CallInfo; TwilioAccessToken and ThirdPartyDial keep their values.
        /// </summary>
        public void ResetCall()
        {
            CallInfo = null;
        }

        /// <summary>
        /// Returns false without contacting the hub for a null or empty number or a closed
        /// connection; otherwise it returns the hub's Success flag.
        /// </summary>
        public async Task<bool> DialThirdParty(int callId, string number)
        {
            LogHelper.Call(Tag, nameof(DialThirdParty));
            if (string.IsNullOrEmpty(number) || !IsConnected)
                return false;
            return (await Invoke("DialThirdParty", callId, number)).Success;
        }

        /// <summary>
        /// Checks only the connection, then returns the hub's Success flag; HangupThirdPartyDial
        /// below follows the same pattern.
        /// </summary>
        public async Task<bool> MuteThirdPartyDial(int participantId, bool mute)
        {
            LogHelper.Call(Tag, nameof(MuteThirdPartyDial));
            if (!IsConnected)
                return false;
            return (await Invoke("MuteThirdPartyDial", participantId, mute)).Success;
        }

        public async Task<bool> HangupThirdPartyDial(int callId, int participantId)
        {
            LogHelper.Call(Tag, nameof(HangupThirdPartyDial));
            if (!IsConnected)
                return false;
            return (await Invoke("HangupThirdPartyDial", callId, participantId)).Success;
        }

        #endregion


        #region Private

        /// <summary>
        /// Invokes a hub method that answers with a HubResponse; a failed invoke drops the
        /// connection and reads as an unsuccessful response.
        /// </summary>
        private async Task<HubResponse> Invoke(string methodName, params object[] args)
        {
            try
            {
                // The null-coalescing turns a null response into a failed one.
                return await HubConnection.InvokeCoreAsync<HubResponse>(methodName, args, ConnectionCancellationToken)
                       ?? new HubResponse { Success = false };
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                // Any exception, including cancellation through ConnectionCancellationToken, ends
                // here. Callers therefore always get a response object, never an exception.
                DisconnectIfNotConnecting();
                return new HubResponse { Success = false };
            }
        }

        /// <summary>
        /// Fire-and-forget from Connect; an exception is logged and never reaches the caller.
        /// </summary>
        private async void GoOnline()
        {
            LogHelper.Call(Tag, nameof(GoOnline), $"ConnectionId: {AppInfoService.Instance.SignalRConnectionId}, CallId: {CallInfo?.CallId}");
            // Connect is raised before the hub call, whether or not GoOnline succeeds.
            CallStateChanged?.Invoke(this, CallerModulePathEnum.Connect);
            var deviceInfoModel = new DeviceInfoModel();
            try
            {
                // Sends the held call id only when this device owns that call, so the server can
                // resume it after a reconnect.
                var result = await HubConnection.InvokeAsync<GoOnlineResponse>("GoOnline", deviceInfoModel, AppInfoService.Instance.SignalRConnectionId, CallInfo?.IsCurrentDeviceCall == true ? CallInfo.CallId : (int?)null, ConnectionCancellationToken);
                // Only a successful response replaces the stored connection id, which is sent back
                // on the next GoOnline. A null result throws here and ends in the catch like any
                // other failure.
                if (result.Success)
                    AppInfoService.Instance.SignalRConnectionId = result.ConnectionId;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DisconnectIfNotConnecting();
            }
        }

        private void AreYouAliveHandler()
        {
        }

        /// <summary>
        /// Marshals to the main thread before logging and raising CallCompleted; it leaves CallInfo
        /// untouched.
        /// </summary>
        private void CallCompletedHandler(CallForRateModel model)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(Tag, nameof(CallCompletedHandler), $"CallId: {model?.CallId}");
                CallCompleted?.Invoke(this, model);
            });
        }

        private void UpdateThirdPartyDialHandler(ThirdPartyDialDTO model)
        {
            // The property is set before the event, so handlers that read ThirdPartyDial see the
            // new value.
            ThirdPartyDial = model;
            ThirdPartyDialUpdated?.Invoke(this, model);
        }

        private void VideoClientIsReadyHandler()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(Tag, nameof(VideoClientIsReadyHandler), $"CallId: {CallInfo?.CallId}");
                VideoClientIsReady?.Invoke(this, EventArgs.Empty);
            });
        }

        #endregion

        #region Call Flow Methods

        /// <summary>
        /// Applies a pushed state on the main thread. It raises CallStateChanged at the end only
        /// for the non-terminal states it handles; unknown states are dropped without an event.
        /// </summary>
        private void ChangeStateHandler(CallerStateModel<InterpreterCallInfoModel> stateInfo)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(Tag, nameof(ChangeStateHandler), stateInfo.ToString());
                var tempCallInfo = stateInfo.CallInfo;
                switch (stateInfo.PathName)
                {
                    // Changes nothing, but the event is still raised.
                    case CallerModulePathEnum.Connected:
                        break;

                    // Restore states replace the held call outright with the server's copy.
                    case CallerModulePathEnum.RestoreIncoming:
                    case CallerModulePathEnum.RestoreCalling:
                    case CallerModulePathEnum.RestoreInProgress:
                        CallInfo = tempCallInfo;
                        break;

                    case CallerModulePathEnum.CallIncoming:
                        // Fills CallInfo only when no call is held, so a second incoming push
                        // keeps the first call's info.
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        // Keeps the previous access token when the incoming state carries none.
                        TwilioAccessToken = tempCallInfo.TwilioAccessToken ?? TwilioAccessToken;
                        break;

                    // With a call already held, only the client info and video room come from the
                    // push; other fields keep their earlier values.
                    case CallerModulePathEnum.CallAccepted:
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        else
                        {
                            CallInfo.ClientInfo = tempCallInfo.ClientInfo;
                            CallInfo.VideoRoomId = tempCallInfo.VideoRoomId;
                        }
                        break;

                    // A connected call replaces the held info entirely.
                    case CallerModulePathEnum.CallConnected:
                        CallInfo = tempCallInfo;
                        break;

                    case CallerModulePathEnum.CallTakenByOther:
                    case CallerModulePathEnum.CallLost:
                    case CallerModulePathEnum.CallRefused:
                    case CallerModulePathEnum.CallFailedToConnect:
                    case CallerModulePathEnum.CallCompletedSuccessfully:
                    case CallerModulePathEnum.CallCompletedWithIssues:
                        // Terminal states reset only the held call; RestoreCall raises the state.
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        // Example: with call 7 held, CallLost for call 7 sets the flag false, then
                        // raises CallLost and resets. A push for call 9 while 7 is held only sets
                        // the flag on call 7 and raises nothing. With no call held, the pushed
                        // call is adopted first, so its id always matches.
                        CallInfo.CallCompletedSuccesfully = stateInfo.PathName == CallerModulePathEnum.CallCompletedSuccessfully;
                        if (CallInfo.CallId == tempCallInfo.CallId)
                            RestoreCall(stateInfo.PathName);
                        // A return rather than a break, so the shared CallStateChanged below is
                        // skipped.
                        return;

                    // Any other state is ignored with no event.
                    default:
                        return;
                }

                CallStateChanged?.Invoke(this, stateInfo.PathName);
            });
        }

        /// <summary>
        /// Raises the state before the call is reset, then asks the server to resend the current
        /// state.
        /// </summary>
        private async void RestoreCall(CallerModulePathEnum path)
        {
            // Raised while CallInfo still holds the ending call, so handlers can read it before
            // ResetCall clears it.
            CallStateChanged?.Invoke(this, path);
            ResetCall();

            try
            {
                // The response is not examined; only an exception leads to a disconnect, and as
                // async void it never reaches the caller.
                await HubConnection.InvokeAsync<HubResponse>("RestoreState", ConnectionCancellationToken);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DisconnectIfNotConnecting();
            }
        }

        #endregion
    }
}
