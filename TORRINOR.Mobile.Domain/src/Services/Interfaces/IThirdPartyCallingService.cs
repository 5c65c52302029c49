/*
 * Declares the contract for handling third-party participants on a call: dialing a number into a
 * call, confirming, muting or hanging up a participant, and building share-link data, with events
 * for participant changes.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    /// <summary>
    /// Events carry a participant paired with a notification. IsLimitReached reports when the
    /// participant limit has been hit.
    /// </summary>
    public interface IThirdPartyCallingService
    {
        event EventHandler<(ThirdPartyParticipant participant, Notification notification)> ParticipantUpdated;
        event EventHandler<(ThirdPartyParticipant participant, Notification notification)> ParticipantRemoved;

        IList<ThirdPartyParticipant> Participants { get; }
        bool IsLimitReached { get; }

        /// <summary>
        /// Takes no id and returns nothing, so it acts on the whole call rather than on one
        /// participant.
        /// </summary>
        void OnFinishCall();

        /// <summary>
        /// The bool-returning methods key on a participant id, except Dial, which keys on a call
        /// id.
        /// </summary>
        Task<bool> ConfirmThirdPartyParticipant(int participantId, bool confirm);
        Task<bool> Dial(int callId, string number);
        Task<bool> Mute(bool mute, int participantId);
        Task<bool> HangUp(int participantId);
        Task<ThirdPartyCallDTO> CreateShareLinkData(int callId);
    }
}
