/*
 * Contract for the chat channel, extending ISignalRService: connect with or without a client
 * company account id, send messages, and report readiness and appended ChatMessageDTO messages
 * through events. Unlike IChatService, its Connect methods return a plain Task.
 */
using TORRINOR.Mobile.Domain.Api.Models.Chat;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface IChatSignalRService : ISignalRService
    {
        event EventHandler<bool> ChatReady;
        event EventHandler<ChatMessageDTO> MessageAppended;

        bool IsChatReady { get; }
        int? CurrentCallId { get; }
        int? CurrentClientAccountId { get; }

        Task Connect(int callId, int clientAccountId);

        Task Connect(int callId, int clientAccountId, int clientCompanyAccountId);

        Task<bool> SendMessage(string message, int userId, string imageKey);
    }
}
