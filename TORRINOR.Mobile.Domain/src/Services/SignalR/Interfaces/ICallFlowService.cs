/*
 * Contract for the live call flow, extending ISignalRService. It holds the Twilio access token,
 * the current call info and the time of connecting to the room. It raises events for call state,
 * third-party dial and completion, and offers hangup, reset and third-party dial controls.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface ICallFlowService : ISignalRService
    {
        string TwilioAccessToken { get; }

        /// <summary>
        /// Marked obsolete with a message that points to another service, yet ThirdPartyDialUpdated
        /// still carries the same DTO type.
        /// </summary>
        [Obsolete("Will be removed. User ThierdPartyCallingService instead.")]
        ThirdPartyDialDTO ThirdPartyDial { get; }
        CallInfoModelBase CallInfo { get; }
        DateTime ConnectedToRoomAt { get; set; }

        event EventHandler<CallerModulePathEnum> CallStateChanged;
        event EventHandler<ThirdPartyDialDTO> ThirdPartyDialUpdated;
        event EventHandler<CallForRateModel> CallCompleted;

        Task HangupCall();

        void ResetCall();

        Task<bool> DialThirdParty(int callId, string number);
        Task<bool> MuteThirdPartyDial(int participantId, bool mute);
        Task<bool> HangupThirdPartyDial(int callId, int participantId);
    }
}
