using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Chat;
using TORRINOR.Mobile.Domain.Models.Chat;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services
{
    /// <summary>
    /// Wraps the SignalR chat, keeps the message list and counts messages that arrive while the
    /// chat is closed.
    /// </summary>
    public class ChatService : IChatService
    {
        private readonly IChatSignalRService _chatSignalRService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        public ChatService(IChatSignalRService chatSignalRService,
                           IDateTimeProvider dateTimeProvider,
                           ICultureInfoProvider cultureInfoProvider)
        {
            _chatSignalRService = chatSignalRService;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
            // Subscribed for the service's lifetime and never removed, so this instance stays
            // referenced by the SignalR service.
            _chatSignalRService.ChatReady += ChatSignalRServiceChatReady;
            _chatSignalRService.MessageAppended += ChatSignalRServiceMessageAppended;
        }

        public NotifiableList<ChatMessageModel> Messages { get; private set; } = new NotifiableList<ChatMessageModel>();

        public int? CallId { get; private set; }
        public int? ClientAccountId { get; private set; }

        public async Task<bool> Connect(int callId, int clientAccountId)
        {
            // A second connect while connected is ignored and keeps the earlier call and account
            // ids.
            if (_chatSignalRService.IsConnected)
            {
                return false;
            }

            CallId = callId;
            ClientAccountId = clientAccountId;
            await _chatSignalRService.Connect(CallId.Value, ClientAccountId.Value);
            // Always returns false, whether or not the connection succeeded.
            return false;
        }

        public async Task<bool> Connect(int callId, int clientAccountId, int clientCompanyAccountId)
        {
            if (_chatSignalRService.IsConnected)
            {
                return false;
            }

            CallId = callId;
            ClientAccountId = clientAccountId;
            await _chatSignalRService.Connect(CallId.Value, ClientAccountId.Value, clientCompanyAccountId);
            return false;
        }

        public async Task<bool> SendMessage(string message, int userId, string imageKey)
        {
            var success = await _chatSignalRService.SendMessage(message, userId, imageKey);
            return success;
        }

        /// <summary>
        /// async void: exceptions from disconnecting are not observable by the caller and the call
        /// returns before it finishes.
        /// </summary>
        public async void Disconnect()
        {
            await _chatSignalRService.Disconnect();
        }


        public bool IsChatReady => _chatSignalRService.IsChatReady;

        public event EventHandler<bool> ChatReady;
        public event EventHandler<int> NewChatMessagesCountChanged;
        public event EventHandler<ChatMessageModel> MessageAppended;

        private void ChatSignalRServiceChatReady(object sender, bool isChatReady)
        {
            // Handlers are raised on the main thread because listeners update UI.
            MainThread.BeginInvokeOnMainThread(() => { ChatReady?.Invoke(this, isChatReady); });
        }

        private void ChatSignalRServiceMessageAppended(object sender, ChatMessageDTO chatMessageDTO)
        {
            // List changes and the unread counter run on the main thread, so they are not touched
            // from the SignalR thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var chatMessageModel = new ChatMessageModel(chatMessageDTO, _dateTimeProvider, _cultureInfoProvider);
                Messages.Add(chatMessageModel);
                MessageAppended?.Invoke(this, chatMessageModel);

                if (!IsChatOpen)
                {
                    // Counts only messages received while the chat view is closed.
                    NewChatMessagesCount = NewChatMessagesCount + 1;
                }
            });
        }

        private bool _isChatOpen;

        public bool IsChatOpen
        {
            get => _isChatOpen;
            set
            {
                if (_isChatOpen != value)
                {
                    _isChatOpen = value;
                    if (_isChatOpen)
                    {
                        // Opening the chat marks everything read; closing it leaves the count at
                        // zero.
                        NewChatMessagesCount = 0;
                    }
                }
            }
        }

        private int _newChatMessagesCount;

        public int NewChatMessagesCount
        {
            get => _newChatMessagesCount;
            private set
            {
                // Raises the change event only when the value actually changes, so resetting an
                // already-zero count notifies nobody.
                if (_newChatMessagesCount != value)
                {
                    _newChatMessagesCount = value;
                    NewChatMessagesCountChanged?.Invoke(this, value);
                }
            }
        }

        public string MessageToBeSent { get; set; }

        /// <summary>
        /// Forgets the ended call's chat: its ids, messages, unsent text, unread count and whether
        /// it was open.
        /// </summary>
        public void Reset()
        {
            CallId = null;
            ClientAccountId = null;
            MessageToBeSent = null;
            IsChatOpen = false;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Messages.Clear();
                NewChatMessagesCount = 0;
            });
        }
    }
}
