/*
 * Tracks a third-party participant added to a call. It is built from a dial DTO and refreshed by
 * later DTOs for the same participant. The connection start is estimated on the device, so the
 * shown duration keeps advancing between updates.
 */
using System;
using TORRINOR.Mobile.Domain.Api.Models.Call;

namespace TORRINOR.Mobile.Domain.Models.CurrentCall
{
    public class ThirdPartyParticipant
    {
        public int CallId { get; }
        public int ParticipantId { get; }
        public ThirdPartyDialStatusEnum StatusId { get; private set; }
        public string Name { get; private set; }
        public string Number { get; private set; }
        public string Identity { get; }
        public bool IsAnonymous { get; private set; }
        public bool IsActive { get; private set; }
        public bool IsMuted { get; set; }
        public bool WasRemoved { get; private set; }

        public string ConnectionStatus
        {
            get
            {
                // Requested, Calling and Connecting show "Connecting...", Connected shows the
                // running duration, and every other status shows an empty string.
                switch (StatusId)
                {
                    case ThirdPartyDialStatusEnum.Requested:
                    case ThirdPartyDialStatusEnum.Calling:
                    case ThirdPartyDialStatusEnum.Connecting:
                        return "Connecting...";
                    case ThirdPartyDialStatusEnum.Connected:
                        return CallDurationFormated;
                    default:
                        return string.Empty;
                }
            }
        }

        public DateTime ConnectedDate { get; }

        /// <summary>
        /// Time elapsed since ConnectedDate; the long cast drops fractions, so 35.8 s prints as
        /// "00:00:35" in the "c" format.
        /// </summary>
        public TimeSpan CallDuration => TimeSpan.FromSeconds((long)DateTime.UtcNow.Subtract(ConnectedDate).TotalSeconds);

        public string CallDurationFormated => CallDuration.ToString("c");

        public ThirdPartyParticipant(ThirdPartyDialDTO dto)
        {
            CallId = dto.CallId;
            ParticipantId = dto.ParticipantId;
            StatusId = dto.StatusId;
            Name = dto.Name;
            Number = dto.Number;
            Identity = dto.Identity;
            IsAnonymous = dto.IsAnonymous;
            IsActive = dto.IsActive;
            WasRemoved = dto.WasRemoved;
            // Moves the start back by the DTO's elapsed seconds plus the time since the data
            // arrived. For example, TimePassed 30 received 5 s ago gives UtcNow minus 35 s.
            ConnectedDate = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(dto.TimePassed + DateTime.UtcNow.Subtract(dto.TimeDataReceived).TotalSeconds));
        }

        public void Update(ThirdPartyDialDTO dto)
        {
            // DTOs for another participant are ignored. CallId, Identity and ConnectedDate never
            // change here, and IsMuted is taken from the DTO only here.
            if (ParticipantId != dto.ParticipantId)
            {
                return;
            }

            StatusId = dto.StatusId;
            Name = dto.Name;
            Number = dto.Number;
            IsAnonymous = dto.IsAnonymous;
            IsActive = dto.IsActive;
            IsMuted = dto.IsMuted;
            WasRemoved = dto.WasRemoved;
        }
    }
}
