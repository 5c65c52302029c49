/*
 * Abstract base for call details shared by the call models, holding fields sent by the server plus
 * client-side values. It records the UTC time of its construction so that elapsed call time can be
 * projected forward.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using System;

namespace TORRINOR.Mobile.Domain.Models
{
    public abstract class CallInfoModelBase
    {
        /// <summary>
        /// Set once in the constructor and treated as the moment the server data arrived.
        /// </summary>
        private readonly DateTime _timeDataReceived;

        //server fields
        public int CallId { get; set; }

        public string AccountUniqueId { get; set; }
        public bool IsVideo { get; set; }

        public string VideoRoomId { get; set; }

        public int Timeout { get; set; }

        public int TimePassed { get; set; }

        public DateTime? TimeConnected { get; set; }

        public TimeSpan Duration { get; set; }

        public string DurationString { get; set; }

        public bool IsGSM { get; set; }

        public bool IsCurrentDeviceCall { get; set; }

        public bool IsScheduledCall { get; set; }

        public ThirdPartyDialDTO ThirdPartyDial { get; set; }

        //client fields
        public string TwilioAccessToken { get; set; }

        /// <summary>
        /// Adds the server-reported seconds to the seconds since construction and is recomputed on
        /// every read; for example, TimePassed 30 plus 4.5 s since construction gives 34.5.
        /// </summary>
        public float ActualTimePassed => TimePassed + (float)DateTime.UtcNow.Subtract( _timeDataReceived ).TotalSeconds;

        public bool CallCompletedSuccesfully { get; set; }

        public bool? ThirdPartyDialingEnabled { get; set; }

        public bool IsThirdPartyParticipantsLimitReached { get; set; }

        protected CallInfoModelBase()
        {
            _timeDataReceived = DateTime.UtcNow;
        }
    }
}
