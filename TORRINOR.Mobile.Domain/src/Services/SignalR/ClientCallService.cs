/*
 * Drives the client side of a call over the client hub. Connect opens the base connection and then
 * goes online, reporting the device and the stored connection id. Call requests, hangups, video
 * rollovers and third-party dial actions are hub invocations whose errors are logged, passed to
 * DisconnectIfNotConnecting and turned into a failed result. Server state changes are applied on
 * the main thread, where they update CallInfo and raise CallStateChanged. Terminal states go
 * through RestoreCall, which clears the local call and asks the server to restore state. A
 * MakeCall that throws is kept and resent when the server next reports Connect or Connected.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Base;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services.SignalR
{
    /// <summary>
    /// Service that handles the communication to and from the web server for the given call service
    /// 
    /// Connects to the clientHub which is establish on the server.
    /// </summary>
    public class ClientCallService : SignalRServiceBase, IClientCallService
    {
        #region Events

        /// <summary>
        /// Raised with each server update, after the model has been stored in ThirdPartyDial.
        /// </summary>
        public event EventHandler<ThirdPartyDialDTO> ThirdPartyDialUpdated;

        /// <summary>
        /// Raised on the main thread with the server's completion model.
        /// </summary>
        public event EventHandler<CallForRateModel> CallCompleted;


        /// <summary>
        /// Carries both local transitions (MakeCall, HangUp, Connect and restore paths) and the
        /// server-reported states that ChangeStateHandler accepts.
        /// </summary>
        public event EventHandler<CallerModulePathEnum> CallStateChanged;


        #endregion


        #region Properties

        /// <summary>
        /// Set from the redial argument at the start of MakeCall. It is cleared when a call request
        /// fails and by ResetCall.
        /// </summary>
        public RedialInfoModel RedialInfo { get; private set; }

        /// <summary>
        /// The current call as reported by the server. ResetCall, which RestoreCall invokes, sets
        /// it to null.
        /// </summary>
        public ClientCallInfoModel CallInfo { get; private set; }

        public DateTime ConnectedToRoomAt { get; set; }

        /// <summary>
        /// Changes only on CallIncoming, and only when the server sends a non-null token; otherwise
        /// the earlier token is kept.
        /// </summary>
        public string TwilioAccessToken { get; private set; }
        public ThirdPartyDialDTO ThirdPartyDial { get; private set; }

        #endregion


        #region OverridesEvents


        protected override string Tag => "ClientCallService";

        protected override string HubName => "clientHub";


        /// <summary>
        /// Exposes the same object through ICallFlowService as the base model type.
        /// </summary>
        CallInfoModelBase ICallFlowService.CallInfo => CallInfo;

        #endregion


        #region LifeCycle

        public ClientCallService(IAppInfoService appInfoService, IUserService userService) : base(appInfoService, userService)
        {
        }

        #endregion


        #region Init

        protected override void InitHubHandlers()
        {
            base.InitHubHandlers();
            //Server heartbeat-check is sent.
            HubConnection.On("areYouAlive", () => AreYouAliveHandler());
            HubConnection.On<CallForRateModel>("callCompleted", x => CallCompletedHandler(x));
            //Change Caller's state. E.g. Call is accpeted, connected, disconntected, etc..
            HubConnection.On<CallerStateModel<ClientCallInfoModel>>("changeState", x => ChangeStateHandler(x));
            HubConnection.On<ThirdPartyDialDTO>("updateThirdPartyDial", UpdateThirdPartyDialHandler);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Goes online only when the base connection succeeded. GoOnline is async void, so Connect
        /// returns without waiting for the server's answer.
        /// </summary>
        public override async Task Connect()
        {
            await base.Connect();
            if (!IsConnected)
                return;
            //Send that the device is connected and ready to recieve incoming calls.
            GoOnline();
        }
        #endregion


        #region Public

        /// <summary>
        /// A scheduled request sets only IsScheduled and the company account, and all other request
        /// fields keep their defaults.
        /// </summary>
        public Task<HubResponse> MakeCallScheduledCall(int? clientCompanyAccountId)
        {
            return MakeCall(new CallRequestModel()
            {
                IsScheduled = true,
                ClientCompanyAccountId = clientCompanyAccountId
            });
        }

        /// <summary>
        /// NoPreference is sent as a null gender id, and any other value as its enum integer.
        /// </summary>
        public Task<HubResponse> MakeCall(int languageFromId, int languageToId, int serviceTypeId, GenderToCallEnum genderId, bool isVideo, IList<FieldDataModel> fieldData, int? clientCompanyAccountId)
        {
            return MakeCall(new CallRequestModel()
            {
                LanguageFromId = languageFromId,
                LanguageToId = languageToId,
                ServiceTypeId = serviceTypeId,
                GenderId = genderId == GenderToCallEnum.NoPreference ? (int?)null : (int)genderId,
                IsVideo = isVideo,
                FieldData = fieldData,
                ClientCompanyAccountId = clientCompanyAccountId
            });
        }


        /// <summary>
        /// The redial info is not put into the request. It goes to MakeCall, which keeps it in
        /// RedialInfo.
        /// </summary>
        public Task<HubResponse> MakeRedialCall(RedialInfoModel redialInfo, IList<FieldDataModel> fieldData, int? clientCompanyAccountId)
        {
            return MakeCall(new CallRequestModel()
            {
                IsRedial = true,
                FieldData = fieldData,
                ClientCompanyAccountId = clientCompanyAccountId
            }, redialInfo);
        }


        /// <summary>
        /// Returns false without contacting the server when not connected. Thrown errors are
        /// logged, passed to DisconnectIfNotConnecting and reported as false.
        /// </summary>
        public async Task<bool> MuteThirdPartyDial(int participantId, bool mute)
        {
            LogHelper.Call(Tag, "MuteThirdPartyDial");
            if (IsConnected)
                try
                {
                    var result = await HubConnection.InvokeAsync<HubResponse>("MuteThirdPartyDial", participantId, mute, ConnectionCancellationToken);
                    return result.Success;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    DisconnectIfNotConnecting();
                    return false;
                }

            return false;
        }

        /// <summary>
        /// Same pattern as MuteThirdPartyDial: false when not connected or when the hub call
        /// throws.
        /// </summary>
        public async Task<bool> HangupThirdPartyDial(int callId, int participantId)
        {
            LogHelper.Call(Tag, "HangupThirdPartyDial");
            if (IsConnected)
                try
                {
                    var result = await HubConnection.InvokeAsync<HubResponse>("HangupThirdPartyDial", callId, participantId, ConnectionCancellationToken);
                    return result.Success;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    DisconnectIfNotConnecting();
                    return false;
                }


            return false;
        }

        /// <summary>
        /// Raises MakeCall before the hub call, so listeners can show progress. When the invoke
        /// throws, the request and redial info are stored for a retry. Any failure, thrown or
        /// reported, clears RedialInfo and restores state as CallFailedToConnect, while success
        /// drops any stored retry.
        /// </summary>
        private async Task<HubResponse> MakeCall(CallRequestModel model, RedialInfoModel redialInfo = null)
        {
            LogHelper.Call(Tag, "MakeCall");
            RedialInfo = redialInfo;
            // Clearing first means a request resent from ChangeStateHandler is used up here, and
            // it is stored again only if this attempt also throws.
            _delayedMakeCallRequest = null;

            CallStateChanged?.Invoke(this, CallerModulePathEnum.MakeCall);
            HubResponse result;
            try
            {
                result = await HubConnection.InvokeAsync<HubResponse>("MakeCall", model, ConnectionCancellationToken);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DisconnectIfNotConnecting();
                _delayedMakeCallRequest = (model, redialInfo);
                result = new HubResponse { Success = false };
            }

            if (result.Success)
                _delayedMakeCallRequest = null;
            else
            {
                RedialInfo = null;
                RestoreCall(CallerModulePathEnum.CallFailedToConnect);
            }
            return result;
        }

        /// <summary>
        /// A null or empty number returns false without a hub call.
        /// </summary>
        public async Task<bool> DialThirdParty(int callId, string number)
        {
            LogHelper.Call(Tag, "DialThirdParty");
            if (!string.IsNullOrEmpty(number) && IsConnected)
                try
                {
                    var result = await HubConnection.InvokeAsync<HubResponse>("DialThirdParty", callId, number, ConnectionCancellationToken);
                    return result.Success;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    DisconnectIfNotConnecting();
                    return false;
                }

            return false;
        }

        /// <summary>
        /// Clears the call locally and then reports CallLost through RestoreCall, which also asks
        /// the server to restore its state.
        /// </summary>
        public void TimeoutSearchingState()
        {
            LogHelper.Call(Tag, "TimeoutSearchingState");
            ResetCall();
            RestoreCall(CallerModulePathEnum.CallLost);
        }

        /// <summary>
        /// Does nothing without a current call id. On failure it clears RedialInfo and restores as
        /// CallFailedToConnect; on success the next state comes from the server.
        /// </summary>
        public async Task RolloverVideoCall()
        {
            LogHelper.Call(Tag, nameof(RolloverVideoCall), $"CallId: {CallInfo?.CallId}");
            var callId = CallInfo?.CallId;
            if (callId == null)
                return;
            CallStateChanged?.Invoke(this, CallerModulePathEnum.MakeCall);

            HubResponse result;
            try
            {
                result = await HubConnection.InvokeAsync<HubResponse>("RolloverVideoCall", callId, ConnectionCancellationToken);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DisconnectIfNotConnecting();
                result = new HubResponse { Success = false };
            }

            if (!result.Success)
            {
                RedialInfo = null;
                RestoreCall(CallerModulePathEnum.CallFailedToConnect);
            }
        }

        /// <summary>
        /// HangUp is raised before the server answers. When the hub call fails or throws, state is
        /// restored as CallCompletedWithIssues.
        /// </summary>
        public async Task HangupCall()
        {
            LogHelper.Call(Tag, nameof(HangupCall), $"CallId: {CallInfo?.CallId}");
            var callId = CallInfo?.CallId;
            if (callId == null)
                return;
            CallStateChanged?.Invoke(this, CallerModulePathEnum.HangUp);
            
            HubResponse result;
            try
            {
                result = await HubConnection.InvokeAsync<HubResponse>("HangupCall", callId, ConnectionCancellationToken);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                DisconnectIfNotConnecting();
                result = new HubResponse { Success = false };
            }

            if (!result.Success)
                RestoreCall(CallerModulePathEnum.CallCompletedWithIssues);
        }

        /// <summary>
        /// Clears only local call data, with no server call.
        /// </summary>
        public void ResetCall()
        {
            CallInfo = null;
            RedialInfo = null;
        }
        #endregion


        #region Private

        /// <summary>
        /// Raises Connect locally, then sends a new device info model, the stored connection id,
        /// and the current call id only when CallInfo marks it as this device's call. On success
        /// the server's connection id replaces the stored one for the next GoOnline.
        /// </summary>
        private async void GoOnline()
        {
            LogHelper.Call(Tag, nameof(GoOnline), $"ConnectionId: {AppInfoService.Instance.SignalRConnectionId}, CallId: {CallInfo?.CallId}");
            CallStateChanged?.Invoke(this, CallerModulePathEnum.Connect);
            var deviceInfoModel = new DeviceInfoModel();
            try
            {
                var result = await HubConnection.InvokeAsync<GoOnlineResponse>("GoOnline", deviceInfoModel, AppInfoService.Instance.SignalRConnectionId, CallInfo?.IsCurrentDeviceCall == true ? CallInfo.CallId : (int?)null, ConnectionCancellationToken);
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


        private void CallCompletedHandler(CallForRateModel model)
        {
            // The server callback is moved to the main thread before the event is raised.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(Tag, nameof(CallCompletedHandler), $"CallId: {model?.CallId}");
                CallCompleted?.Invoke(this, model);
            });
        }


        private void UpdateThirdPartyDialHandler(ThirdPartyDialDTO model)
        {
            // Keeping the latest model lets readers get it without waiting for the next event.
            ThirdPartyDial = model;
            ThirdPartyDialUpdated?.Invoke(this, model);
        }
        #endregion

        #region Call Flow Methods

        /// <summary>
        /// A MakeCall request that threw, with its redial info, or null when no retry is pending.
        /// </summary>
        private (CallRequestModel request, RedialInfoModel info)? _delayedMakeCallRequest;

        private void ChangeStateHandler(CallerStateModel<ClientCallInfoModel> stateInfo)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LogHelper.Call(Tag, nameof(ChangeStateHandler), stateInfo.ToString());
                var tempCallInfo = stateInfo.CallInfo;
                // An IVR update for a call other than the current one is ignored and cancels any
                // pending retry. For example, with CallInfo.CallId 10, an IVR update for call 11
                // returns here with no event.
                if (tempCallInfo.IsIvr && CallInfo != null && CallInfo.CallId != tempCallInfo.CallId)
                {
                    _delayedMakeCallRequest = null;
                    return;
                }
                switch (stateInfo.PathName)
                {
                    case CallerModulePathEnum.Connect:
                    case CallerModulePathEnum.Connected:
                        // These states mean the hub can take requests again, so a stored failed
                        // request is resent. MakeCall is not awaited here.
                        if (_delayedMakeCallRequest != null)
                            MakeCall(_delayedMakeCallRequest.Value.request, _delayedMakeCallRequest.Value.info);
                        break;

                    case CallerModulePathEnum.RestoreIncoming:
                    case CallerModulePathEnum.RestoreCalling:
                        CallInfo = tempCallInfo;
                        break;

                    case CallerModulePathEnum.RestoreInProgress:
                        CallInfo = tempCallInfo;
                        break;

                    case CallerModulePathEnum.CallIncoming:
                        // An incoming notice does not replace a call that is already held.
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        TwilioAccessToken = tempCallInfo.TwilioAccessToken ?? TwilioAccessToken;
                        break;

                    case CallerModulePathEnum.CallAccepted:
                        // For a call already held, only the interpreter info and video room are
                        // copied, so the other local fields are kept.
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        else
                        {
                            CallInfo.InterpreterInfo = tempCallInfo.InterpreterInfo;
                            CallInfo.VideoRoomId = tempCallInfo.VideoRoomId;
                        }

                        break;

                    case CallerModulePathEnum.CallConnected:
                        // LastCallId is saved only when it changes, so repeated CallConnected
                        // notices for the same call do not save again.
                        if (AppInfoService.Instance.LastCallId != tempCallInfo.CallId)
                        {
                            AppInfoService.Instance.LastCallId = tempCallInfo.CallId;
                            AppInfoService.Save();
                        }
                        CallInfo = tempCallInfo;
                        break;

                    case CallerModulePathEnum.CallTakenByOther:
                    case CallerModulePathEnum.CallLost:
                    case CallerModulePathEnum.CallRefused:
                    case CallerModulePathEnum.CallFailedToConnect:
                    case CallerModulePathEnum.CallCompletedSuccessfully:
                    case CallerModulePathEnum.CallCompletedWithIssues:
                        // With no call held, the reported call becomes current, which makes the
                        // restore below apply to it. A held call only takes the redial-refused
                        // flag.
                        if (CallInfo == null)
                            CallInfo = tempCallInfo;
                        else
                            CallInfo.IsRedialRefused = tempCallInfo.IsRedialRefused;
                        // True only for CallCompletedSuccessfully. Each of the other terminal
                        // paths sets it to false.
                        CallInfo.CallCompletedSuccesfully = stateInfo.PathName == CallerModulePathEnum.CallCompletedSuccessfully;
                        // Restores only when the reported id matches the held call. These paths
                        // return before the common tail, so any event comes from RestoreCall and
                        // the pending retry is left as it is.
                        RestoreIfCurrentCall(tempCallInfo, stateInfo.PathName);
                        return;
                    // These paths and any unlisted value are ignored: no event, no change to
                    // CallInfo or to the pending retry.
                    case CallerModulePathEnum.IvrCallCompleted:
                    case CallerModulePathEnum.DirectGsmCallIncoming:
                    default:
                        return;
                }

                // Each handled non-terminal state drops the pending retry before listeners are
                // told of the new state.
                _delayedMakeCallRequest = null;

                CallStateChanged?.Invoke(this, stateInfo.PathName);
            });
        }

        /// <summary>
        /// Returns true and restores only when a call is held and its id matches the reported one.
        /// For example, held 10 and reported 11 returns false with nothing changed.
        /// </summary>
        private bool RestoreIfCurrentCall(ClientCallInfoModel callInfo, CallerModulePathEnum path)
        {
            if (CallInfo == null)
                return false;
            if (CallInfo.CallId != callInfo.CallId)
                return false;

            RestoreCall(path);

            return true;
        }

        /// <summary>
        /// Listeners handle the path while CallInfo is still set. After that, CallInfo and
        /// RedialInfo are cleared and the server is asked to restore its state, with errors logged
        /// and passed to DisconnectIfNotConnecting.
        /// </summary>
        private async void RestoreCall(CallerModulePathEnum path)
        {
            CallStateChanged?.Invoke(this, path);
            ResetCall();

            try
            {
                var result = await HubConnection.InvokeAsync<HubResponse>("RestoreState", ConnectionCancellationToken);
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
