/*
 * Tracks the third-party participants of the current call and exposes actions on them. The call
 * flow service pushes dial updates into ThirdPartyDialUpdated, which adds or updates participants,
 * drops inactive ones and raises ParticipantUpdated or ParticipantRemoved with a notification.
 * Mute and hang-up look a participant up, check its state and defer to the call flow service,
 * while confirm and share-link requests go to the REST service on a background task. _dataLock
 * guards the participant list and IsLimitReached, and OnFinishCall resets both for the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class ThirdPartyCallingService : IThirdPartyCallingService
    {
        /// <summary>
        /// Taken only for lookups and changes of Participants and IsLimitReached; network calls and
        /// event raising happen without it.
        /// </summary>
        private readonly object _dataLock = new object();

        private readonly IAppInfoService _appInfoService;
        private readonly IUserService _userService;
        private readonly IRestService _restService;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly ICallFlowService _callFlowService;

        /// <summary>
        /// The notification is null when an already known participant is updated; it carries a join
        /// message only for a newly added active participant.
        /// </summary>
        public event EventHandler<(ThirdPartyParticipant participant, Notification notification)> ParticipantUpdated;
        public event EventHandler<(ThirdPartyParticipant participant, Notification notification)> ParticipantRemoved;

        public IList<ThirdPartyParticipant> Participants { get; } = new List<ThirdPartyParticipant>();
        public bool IsLimitReached { get; private set; } = false;

        public ThirdPartyCallingService(IAppInfoService appInfoService, IUserService userService, IRestService restService, IApiModelProcessor apiModelProcessor, ICallFlowService callFlowService)
        {
            _appInfoService = appInfoService;
            _userService = userService;
            _restService = restService;
            _apiModelProcessor = apiModelProcessor;
            _callFlowService = callFlowService;

            _callFlowService.ThirdPartyDialUpdated += ThirdPartyDialUpdated;
        }

        public void OnFinishCall()
        {
            lock (_dataLock)
            {
                Participants.Clear();
                IsLimitReached = false;
            }
        }

        public Task<bool> ConfirmThirdPartyParticipant(int participantId, bool confirm)
        {
            // Returns true in every case where nothing is sent (no user, unknown participant,
            // inactive, or not in Requested status), and false only when the processor reports the
            // confirm request as failed.
            return Task<bool>.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return true;

                ThirdPartyParticipant participant = null;

                lock (_dataLock)
                {
                    participant = Participants.FirstOrDefault(x => x.ParticipantId == participantId);
                }

                if (participant == null)
                    return true;

                // Only a pending request can be confirmed or rejected; a participant already
                // connected or removed is left alone.
                if (!participant.IsActive || participant.StatusId != ThirdPartyDialStatusEnum.Requested)
                    return true;

                var apiRequestResult = _restService.ConfirmThirdPartyParticipant(new ThirdPartyParticipantConfirmModel
                {
                    CallId = participant.CallId,
                    ThirdPartyParticipantId = participant.ParticipantId,
                    Confirm = confirm
                });

                if (_apiModelProcessor.Process(apiRequestResult))
                    return true;

                return false;
            });
        }

        public async Task<bool> Dial(int callId, string phoneNumber)
        {
            // A null or empty number returns false without reaching the call flow service.
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                // Spaces and hyphens are stripped, so "555 12-34" is dialed as "5551234"; other
                // characters such as parentheses or a plus sign are kept.
                phoneNumber = phoneNumber.Replace(" ", string.Empty).Replace("-", string.Empty);
                return await _callFlowService.DialThirdParty(callId, phoneNumber);
            }

            return false;
        }

        public async Task<bool> Mute(bool mute, int participantId)
        {
            ThirdPartyParticipant participant;

            lock (_dataLock)
            {
                participant = Participants.FirstOrDefault(x => x.ParticipantId == participantId);
            }

            if (participant == null)
                return false;

            if (!participant.IsActive || participant.StatusId != ThirdPartyDialStatusEnum.Connected)
                return false;

            // The local IsMuted flag changes only after the call flow service reports success, and
            // it is set outside _dataLock.
            var muteSuccess = await _callFlowService.MuteThirdPartyDial(participant.ParticipantId, mute);

            if (muteSuccess)
            {
                participant.IsMuted = mute;
            }

            return muteSuccess;
        }

        public async Task<bool> HangUp(int participantId)
        {
            ThirdPartyParticipant participant = null;

            lock (_dataLock)
            {
                participant = Participants.FirstOrDefault(x => x.ParticipantId == participantId);
            }

            if (participant == null)
                return false;

            // Hang-up is allowed for a pending request as well as a connected participant, while
            // mute needs Connected.
            if (!participant.IsActive || (participant.StatusId != ThirdPartyDialStatusEnum.Connected &&
                                          participant.StatusId != ThirdPartyDialStatusEnum.Requested))
                return false;

            // The participant stays in Participants here; it leaves the list when a later dial
            // update marks it inactive.
            var hangupSuccess = await _callFlowService.HangupThirdPartyDial(participant.CallId, participant.ParticipantId);

            return hangupSuccess;
        }

        public Task<ThirdPartyCallDTO> CreateShareLinkData(int callId)
        {
            return Task.Factory.StartNew(() =>
            {
                // Returns null both when no user is signed in and when the request fails, so
                // callers cannot tell the two apart.
                if (!_userService.IsAuthenticated)
                    return null;

                var request = _restService.CreateCallJoinLink(callId);

                if (_apiModelProcessor.Process(request))
                    return request.Data;

                return null;
            });
        }

        private void ThirdPartyDialUpdated(object sender, ThirdPartyDialDTO model)
        {
            ThirdPartyParticipant participant = null;
            bool newParticipant = false;

            lock (_dataLock)
            {
                // The limit flag is taken from every update, whichever participant it concerns.
                this.IsLimitReached = model.IsLimitReached;

                participant = Participants.FirstOrDefault(x => x.ParticipantId == model.ParticipantId);

                // An unknown participant id adds a new entry and marks it new; a known id updates
                // the existing object in place.
                if (participant == null)
                {
                    participant = new ThirdPartyParticipant(model);
                    Participants.Add(participant);
                    newParticipant = true;
                }
                else
                    participant.Update(model);
            }

            // Events are raised after the lock is released, so handlers run without _dataLock
            // held.
            if (participant.IsActive)
            {
                Notification notification = null;
                if (newParticipant)
                {
                    notification = new Notification($"{participant.Name} has joined the conference.");
                }

                ParticipantUpdated?.Invoke(this, (participant, notification));
            }
            else
            {
                // An update reporting an inactive participant removes it, even one added by this
                // same update, so a first update that is already inactive adds and removes the
                // entry at once and still raises ParticipantRemoved.
                lock (_dataLock)
                {
                    Participants.Remove(participant);
                }

                Notification notification = null;
                // Removal by the moderator is told apart from leaving by the Removed status or the
                // WasRemoved flag.
                if (participant.StatusId == ThirdPartyDialStatusEnum.Removed || participant.WasRemoved)
                {
                    notification = new Notification($"The moderator has removed user {participant.Name}.");
                }
                else
                {
                    notification = new Notification($"{participant.Name} has left the conference.");
                }

                ParticipantRemoved?.Invoke(this, (participant, notification));
            }


        }
    }
}
