/*
 * Manages the chat side of a call over the chat hub. Connect records the call and client account
 * ids, opens the base connection, joins the call's room and then announces readiness. It stops at
 * any step after which the connection is no longer up. Outgoing messages are raised locally
 * through MessageAppended before they are sent, and incoming ones raise the same event once the
 * chat is ready, so subscribers see both directions on one stream. A failed hub call logs the
 * error and disconnects.
 */
using TORRINOR.Mobile.Domain.Api.Models.Chat;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Base;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.SignalR
{
    /// <summary>
    /// Service that handles the chat messages exchanged during a call.
    /// </summary>
    public class ChatSignalRService : SignalRServiceBase, IChatSignalRService
    {
        #region Events

        /// <summary>
        /// Raised with the new value only when IsChatReady actually changes: true once readiness is
        /// sent, false on Disconnect.
        /// </summary>
        public event EventHandler<bool> ChatReady;

        /// <summary>
        /// Raised both for the locally composed message in SendMessage and for each message
        /// received from the server after the chat is ready.
        /// </summary>
        public event EventHandler<ChatMessageDTO> MessageAppended;

        #endregion


        #region Properties

        private bool _isChatReady;
        public bool IsChatReady
        {
            get => _isChatReady;
            set
            {
                // Skipping equal values means setting true twice raises ChatReady only once.
                if (_isChatReady == value)
                    return;
                _isChatReady = value;
                ChatReady?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Set by the Connect overloads and cleared on Disconnect. While null, Connect,
        /// SendMessage, JoinRoom and SendReadyToChat return without doing anything.
        /// </summary>
        public int? CurrentCallId { get; private set; }

        public int? CurrentClientAccountId { get; private set; }

        /// <summary>
        /// Only the three-argument Connect sets a value, and the two-argument one resets it to
        /// null. JoinRoom sends it as the room's company account, and Disconnect leaves it as it
        /// is.
        /// </summary>
        public int? ClientCompanyAccountId { get; private set; }

        #endregion


        #region OverridesEvents

        protected override string Tag => "ChatSignalRService";

        protected override string HubName => "chatHub";

        #endregion


        #region LifeCycle

        public ChatSignalRService(IAppInfoService appInfoService, IUserService userService) : base(appInfoService, userService)
        {
        }

        #endregion


        #region Init

        protected override void InitHubHandlers()
        {
            base.InitHubHandlers();
            //Server heartbeat-check is sent.
            HubConnection.On("areYouAlive", () => AreYouAliveHandler());
            // The int the server sends is ignored by the handler. What matters is whether a call
            // is bound and the chat is not yet ready.
            HubConnection.On<int>("ReadyToChat", x => ReadyToChatHandler(x));
            HubConnection.On<string>("AppendNewMessage", x => AppendNewMessageHandler(x));
        }

        #endregion


        #region Overrides

        /// <summary>
        /// Binds the service to a call before connecting and clears any company account left from
        /// an earlier three-argument call.
        /// </summary>
        public Task Connect(int callId, int clientAccountId)
        {
            CurrentCallId = callId;
            CurrentClientAccountId = clientAccountId;
            ClientCompanyAccountId = null;
            return Connect();
        }

        public Task Connect(int callId, int clientAccountId, int clientCompanyAccountId)
        {
            CurrentCallId = callId;
            CurrentClientAccountId = clientAccountId;
            ClientCompanyAccountId = clientCompanyAccountId;
            return Connect();
        }

        /// <summary>
        /// With no call bound, no connection is attempted. Each IsConnected check stops the
        /// sequence when the step before it failed, since JoinRoom disconnects on error.
        /// </summary>
        public override async Task Connect()
        {
            if (CurrentCallId == null || CurrentClientAccountId == null)
                return;
            await base.Connect();
            if (!IsConnected)
                return;
            await JoinRoom();
            if (!IsConnected)
                return;
            await SendReadyToChat();
        }

        /// <summary>
        /// LeaveRoom runs first, while the hub may still be up. Clearing the ids afterwards makes a
        /// later parameterless Connect return early, and resetting IsChatReady raises
        /// ChatReady(false) before the base closes the connection.
        /// </summary>
        public override async Task Disconnect()
        {
            if (IsConnected)
                await LeaveRoom();
            CurrentCallId = null;
            CurrentClientAccountId = null;
            IsChatReady = false;
            await base.Disconnect();
        }

        #endregion


        #region Public

        public async Task<bool> SendMessage(string message, int userId, string imageKey)
        {
            LogHelper.Call(Tag, "SendMessage");
            if (CurrentCallId == null || CurrentClientAccountId == null)
                return false;

            var chatMessage = new ChatMessageDTO
            {
                User = new ChatMessageDTO.ChatUserDTO
                {
                    Id = userId,
                    ImageKey = imageKey
                },
                Text = message,
                SentTime = DateTime.UtcNow
            };
            // The message is shown locally before the hub call, so it appears even when sending
            // fails. The return value reports whether the hub accepted it.
            MessageAppended?.Invoke(this, chatMessage);

            HubResponse result;
            try
            {
                // The DTO is sent as a JSON string, the same form AppendNewMessageHandler
                // deserializes from incoming messages.
                result = await HubConnection.InvokeAsync<HubResponse>("Send", CurrentCallId.Value, JsonConvert.SerializeObject(chatMessage));
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Disconnect();
                // A thrown error becomes a false result instead of reaching the caller.
                result = new HubResponse { Success = false };
            }
            return result.Success;
        }

        #endregion


        #region Private

        private async Task JoinRoom()
        {
            LogHelper.Call(Tag, "JoinRoom");
            if (CurrentCallId == null || CurrentClientAccountId == null)
                return;
            try
            {
                // The user account comes from the signed-in user, not from CurrentClientAccountId.
                await HubConnection.InvokeAsync("JoinChatRoom", new ChatRequestDTO
                {
                    RoomName = CurrentCallId.Value,
                    CompanyAccountId = ClientCompanyAccountId,
                    UserAccountId = UserService.CurrentUser.UserAccountId
                });
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                await Disconnect();
            }
        }

        private async Task LeaveRoom()
        {
            if (CurrentCallId == null)
                return;
            try
            {
                await HubConnection.InvokeAsync("LeaveRoom", CurrentCallId);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Disconnect();
            }
        }

        private async Task SendReadyToChat()
        {
            LogHelper.Call(Tag, "SendReadyToChat");
            if (CurrentCallId == null || CurrentClientAccountId == null)
                return;
            // The flag is set before the hub call, so ChatReady(true) fires even when the call
            // then fails and the catch disconnects.
            IsChatReady = true;
            try
            {
                await HubConnection.InvokeAsync("SendReadyToChat", CurrentCallId, CurrentClientAccountId);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Disconnect();
            }
        }

        private void AppendNewMessageHandler(string message)
        {
            LogHelper.Call(Tag, "AppendNewMessageHandler");
            // Null messages, and any that arrive before readiness, are dropped, not queued.
            if (message == null || !IsChatReady)
                return;
            try
            {
                var chatMessage = JsonConvert.DeserializeObject<ChatMessageDTO>(message);
                MessageAppended?.Invoke(this, chatMessage);
            }
            catch (Exception ex)
            {
                // A message that fails to deserialize is logged and skipped without disconnecting.
                LogHelper.Error(ex);
            }
        }

        private async void ReadyToChatHandler(int callId)
        {
            LogHelper.Call(Tag, "ReadyToChatHandler");
            // Answers the server's readiness notice only while not yet ready. Once SendReadyToChat
            // sets IsChatReady, further notices are ignored until Disconnect resets it.
            if (CurrentCallId != null && CurrentClientAccountId != null && !IsChatReady)
                await SendReadyToChat();
        }

        private void AreYouAliveHandler()
        {
        }

        #endregion
    }
}
