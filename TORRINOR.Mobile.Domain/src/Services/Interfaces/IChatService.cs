/*
 * Contract for chat during a call: connect by call and client ids, send messages, and keep a
 * NotifiableList of messages with a count of new ones. Three events report readiness, changes to
 * the new-message count and appended messages. CallId and ClientAccountId are nullable.
 */
using TORRINOR.Mobile.Domain.Models.Chat;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IChatService
    {
        event EventHandler<bool> ChatReady;
        event EventHandler<int> NewChatMessagesCountChanged;
        event EventHandler<ChatMessageModel> MessageAppended;

        int? CallId { get; }
        int? ClientAccountId { get; }
        bool IsChatReady { get; }
        bool IsChatOpen { get; set; }
        int NewChatMessagesCount { get; }
        NotifiableList<ChatMessageModel> Messages { get; }
        string MessageToBeSent { get; set; }

        Task<bool> Connect(int callId, int clientAccountId);

        /// <summary>
        /// This overload also takes the client company account id.
        /// </summary>
        Task<bool> Connect(int callId, int clientAccountId, int clientCompanyAccountId);

        Task<bool> SendMessage(string message, int userId, string imageKey);

        void Disconnect();

        void Reset();
    }
}
