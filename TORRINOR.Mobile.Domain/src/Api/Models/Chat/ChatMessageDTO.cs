using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Chat
{
    /// <summary>
    /// A chat message as the chat hub carries it, serialized to a JSON string.
    /// </summary>
    public class ChatMessageDTO
    {
        public ChatUserDTO User { get; set; }
        public string Text { get; set; }
        public DateTime? SentTime { get; set; }
        public int? ThirdPartyParticipantId { get; set; }

        public class ChatUserDTO
        {
            public int Id { get; set; }
            public string ImageKey { get; set; }
        }
    }
}
