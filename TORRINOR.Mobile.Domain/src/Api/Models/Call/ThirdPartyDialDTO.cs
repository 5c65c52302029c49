using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// State of a third party dialled into a call; TimePassed is in seconds. TimeDataReceived is
    /// set locally when the update arrives.
    /// </summary>
    public class ThirdPartyDialDTO
    {
        public int CallId { get; set; }
        public int ParticipantId { get; set; }
        public ThirdPartyDialStatusEnum StatusId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Identity { get; set; }
        public bool IsAnonymous { get; set; }
        public bool IsActive { get; set; }
        public bool IsMuted { get; set; }
        public bool WasRemoved { get; set; }
        public int TimePassed { get; set; }
        public DateTime TimeDataReceived { get; set; } = DateTime.UtcNow;
        public bool IsLimitReached { get; set; }
    }
}
