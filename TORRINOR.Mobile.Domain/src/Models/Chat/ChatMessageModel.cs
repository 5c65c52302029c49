/*
 * Builds a display model for a chat message from its DTO, converting the send time to local time
 * and formatting it once up front.
 */
using System;
using TORRINOR.Mobile.Domain.Api.Models.Chat;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Chat
{
    public class ChatMessageModel
    {
        public string Text { get; }

        public DateTime SentTime { get; }

        public int? UserId { get; }

        public string UserImageKey { get; }

        public string SentTimeFormatted { get; }

        public int? ThirdPartyParticipantId { get; }

        public ChatMessageModel(ChatMessageDTO dto, IDateTimeProvider dateTimeProvider, ICultureInfoProvider cultureInfoProvider)
        {
            Text = dto.Text;
            // A missing SentTime is taken as the current UTC time, so the message shows as sent
            // now.
            SentTime = dateTimeProvider.UtcToLocal(dto.SentTime ?? DateTime.UtcNow);
            UserId = dto.User?.Id;
            UserImageKey = dto.User?.ImageKey;
            // The text is lowercased after formatting, so an en-US short time of "2:05 PM" becomes
            // "2:05 pm".
            SentTimeFormatted = SentTime.ToString(cultureInfoProvider.GetDateTimeFormatInfo().ShortTimePattern).ToLower();
            ThirdPartyParticipantId = dto.ThirdPartyParticipantId;
        }
    }
}
