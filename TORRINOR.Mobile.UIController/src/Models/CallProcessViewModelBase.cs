/*
 * Base view model for the screen of a live call, shared by concrete subclasses that supply the
 * interlocutor details, progress and direction through abstract members. Most call state is read
 * from the call flow service rather than held here: call info, access token, room connection time.
 * The class adds local timers, chat and third-party participant forwarding on top of it. The
 * constructor subscribes to timer, chat and participant events, and Destroy removes those
 * subscriptions. FinishCall stops the call, optionally sends a hangup and raises CallFinished.
 * Timer and participant callbacks are marshalled to the main thread before touching bound
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.CurrentCall;
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Models.Chat;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Xamarin.Essentials;
using DeviceType = TORRINOR.Mobile.Common.Enums.DeviceType;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;

namespace TORRINOR.Mobile.UIController.Models
{
    public abstract class CallProcessViewModelBase : NorlaroViewModelBase
    {
        private readonly IAppInfoService _appInfoService;
        private readonly ICallFlowService _callFlowService;
        private readonly IThirdPartyCallingService _thirdPartyCallingService;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly ILogService _logService;

        /// <summary>
        /// Ticks every second once a call is connected; each tick adds one second to CallDuration.
        /// </summary>
        private readonly Timer _durationTimer;
        /// <summary>
        /// Ticks every ProgressTimerInterval ms while the "waiting for video" progress bar runs; it
        /// is subscribed only between StartBeginVideoProgress and StopBeginVideoProgress.
        /// </summary>
        private readonly Timer _beginVideoTimer;
        private TimeSpan _callDuration;
        private bool _isMuted;
        private bool _isInSpeakerMode;
        private bool _isIncognitoMode;
        private double _beginVideoProgress;

        public abstract string Tag { get; }
        public abstract string InterlocutorImageKey { get; }
        public abstract string InterlocutorFullName { get; }
        public abstract string InterlocutorCompany { get; }
        public abstract double InterlocutorRating { get; }
        public abstract bool InProgress { get; }
        public abstract bool IsIncomingCall { get; }
        public abstract string InterlocutorDeviceId { get; }
        public abstract bool ShowCallMayBeRecordedWarning { get; }

        /// <summary>
        /// Length of the video wait in milliseconds. At 50 ms per tick and 0.005 per tick, progress
        /// goes from 0 to 1.0 in 200 ticks, which is 10000 ms, so this matches the tick rate.
        /// </summary>
        private const double ProgressMaxValue = 10000;
        private const double ProgressTimerInterval = 50;

        public double BeginVideoProgress
        {
            get => _beginVideoProgress;
            set
            {
                if (Equals(_beginVideoProgress, value)) return;
                _beginVideoProgress = value;
                OnPropertyChanged();
            }
        }

        public event EventHandler CallFinished;

        public TimeSpan CallDuration
        {
            get => _callDuration;
            protected set
            {
                if (Equals(_callDuration, value)) return;
                _callDuration = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The "c" format gives hh:mm:ss, for example 00:01:31, and puts days in front only past 24
        /// hours.
        /// </summary>
        public string CallDurationFormated => CallDuration.ToString("c");

        public string ServiceTypeFormated { get; protected set; }
        public string LanguagesFormated { get; protected set; }

        [Obsolete]
        public bool IsMuted
        {
            get => _isMuted;
            set
            {
                if (Equals(_isMuted, value)) return;
                _isMuted = value;
                OnPropertyChanged();
            }
        }

        public bool IsInSpeakerMode
        {
            get => _isInSpeakerMode;
            set
            {
                if (Equals(_isInSpeakerMode, value)) return;
                _isInSpeakerMode = value;
                OnPropertyChanged();
            }
        }

        public string UserImageKey { get; private set; }
        public string UserFullName { get; private set; }
        /// <summary>
        /// Is 0 when there is no service or no signed-in user.
        /// </summary>
        public int UserId => UserService?.CurrentUser?.UserAccountId ?? default(int);

        public bool IsFinishedCall { get; private set; }
        public string TwilioAccessToken => _callFlowService.TwilioAccessToken;
        public int? CallId => CallInfo?.CallId;
        /// <summary>
        /// Is false while there is no call info, so every member that depends on it treats "no call
        /// yet" like a call on another device.
        /// </summary>
        public bool CurrentDeviceCall => CallInfo?.IsCurrentDeviceCall ?? false;

        public string DeviceToken => _appInfoService.Instance.PushNotificationId;
        public string ConnectedOnAnotherDeviceStatusFormated =>
            CurrentDeviceCall ? null : "Connected on another device";

        /// <summary>
        /// Returns null for incoming calls. With no call info it returns "Connecting...". Once call
        /// info exists, it returns "Connected..." for a call on this device and "Connected on
        /// another device..." otherwise.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                if (IsIncomingCall) return null;

                if (CallInfo == null || CurrentDeviceCall)
                {
                    return CallInfo != null ? "Connected..." : "Connecting...";
                }
                else
                {
                    return CallInfo != null ? "Connected on another device..." : "Connecting on another device...";
                }
            }
        }

        public ShareCallViewModel ShareCallViewModel { get; }

        /// <summary>
        /// Needs a call that is on this device and in progress, with the participant limit not
        /// reached. Dialing is allowed unless call info turns it off; with no call info,
        /// CurrentDeviceCall already makes the whole result false.
        /// </summary>
        public bool CanAddThirdParty => CurrentDeviceCall && InProgress && !_thirdPartyCallingService.IsLimitReached && (CallInfo?.ThirdPartyDialingEnabled ?? true);

        protected CallInfoModelBase CallInfo => _callFlowService.CallInfo;

        public string VideoRoomId => CallInfo?.VideoRoomId;

        protected IChatService ChatService { get; private set; }

        public bool IsChatReady => ChatService.IsChatReady;

        public bool IsChatOpen
        {
            get => ChatService.IsChatOpen;
            set => ChatService.IsChatOpen = value;
        }

        public string NewChatMessagesCountText => ChatService.NewChatMessagesCount > 0 ? $"{ChatService.NewChatMessagesCount}" : string.Empty;
        public bool ShowChatBadge => IsChatReady && !IsChatOpen && ChatService.NewChatMessagesCount > 0;
        public NotifiableList<ChatMessageModel> ChatMessages => ChatService.Messages;
        /// <summary>
        /// Writes to the chat service only when the value differs. It raises no change notification
        /// of its own.
        /// </summary>
        public string MessageToBeSent
        {
            get => ChatService?.MessageToBeSent;
            set
            {
                if (ChatService != null && (ChatService.MessageToBeSent != value))
                {
                    ChatService.MessageToBeSent = value;
                }
            }
        }
        /// <summary>
        /// Whitespace-only text counts as empty, so "   " cannot be sent.
        /// </summary>
        public bool CanSend => !string.IsNullOrEmpty(MessageToBeSent?.Trim());

        protected void OnCallFinished() => CallFinished?.Invoke(this, EventArgs.Empty);
        public event EventHandler<(ThirdPartyParticipant thirdPartyParticipant, Notification notification)> ThirdPartyParticipantUpdated;
        public event EventHandler<(ThirdPartyParticipant thirdPartyParticipant, Notification notification)> ThirdPartyParticipantRemoved;

        /// <summary>
        /// Reads the user's image and name once. If the call was already connected, for example
        /// when the screen is reopened, it seeds the duration from the connection time. It then
        /// hooks service events and builds the share view model for the current call id, or 0 when
        /// there is none.
        /// </summary>
        protected CallProcessViewModelBase(IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            ILogService logService,
            IProcessStorage processStorage,
            IAppInfoService appInfoService,
            ICallFlowService callFlowService,
            IChatService chatService,
            IUserServiceAuthController userServiceAuthController,
            IThirdPartyCallingService thirdPartyCallingService,
            IImageStoreInfoService imageStoreInfoService,
            IPhoneNumberService phoneNumberService) : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            _durationTimer = new Timer(1000);
            _beginVideoTimer = new Timer(ProgressTimerInterval);
            _callDuration = TimeSpan.Zero;
            _logService = logService;
            _appInfoService = appInfoService;
            _callFlowService = callFlowService;
            _thirdPartyCallingService = thirdPartyCallingService;
            _imageStoreInfoService = imageStoreInfoService;
            ChatService = chatService;

            UserImageKey = UserService.CurrentUser?.ImageKey;
            UserFullName = UserService.CurrentUser?.FullNameWithTitle;

            if (CallInfo?.TimeConnected != null)
            {
                // Rounds elapsed seconds to a whole number: connected 90.6 s ago gives 91 s, shown
                // as 00:01:31. The timer then counts on from there.
                CallDuration = new TimeSpan(0,0, (int)Math.Round(DateTime.UtcNow.Subtract(CallInfo.TimeConnected.Value).TotalSeconds));
                StartDurationTimer();
            }

            _durationTimer.Elapsed += TimerOnElapsed;

            _thirdPartyCallingService.ParticipantUpdated += ThirdPartyCallingServiceOnParticipantUpdated;
            _thirdPartyCallingService.ParticipantRemoved += ThirdPartyCallingServiceOnParticipantRemoved;

            ChatService.ChatReady += ChatServiceChatReady;
            ChatService.NewChatMessagesCountChanged += ChatServiceNewMessagesCountChanged;
            ChatService.MessageAppended += ChatServiceMessageAppended;
            ShareCallViewModel = new ShareCallViewModel(CallId.GetValueOrDefault(), thirdPartyCallingService, phoneNumberService, validationContainer);
        }

        /// <summary>
        /// Returns null when the user has no image key. Otherwise it builds a profile-image URL at
        /// the requested size, 256 by default.
        /// </summary>
        public ImageUrl UserImageUrl(int? requestedSize = 256) => string.IsNullOrEmpty(UserImageKey) ? null : new ImageUrl(UserImageKey, requestedSize, _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));

        public ImageUrl InterlocutorImageUrl(int? requestedSize = 256) => string.IsNullOrEmpty(InterlocutorImageKey) ? null : new ImageUrl(InterlocutorImageKey, requestedSize, _imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));

        /// <summary>
        /// First known third-party participant, or null when there are none.
        /// </summary>
        public ThirdPartyParticipant ThirdPartyParticipant()
        {
            return _thirdPartyCallingService.Participants.FirstOrDefault();
        }

        public ThirdPartyParticipant ThirdPartyParticipant(string identity)
        {
            return _thirdPartyCallingService.Participants.FirstOrDefault(x => x.Identity == identity);
        }

        public ThirdPartyParticipant ThirdPartyParticipant(int participantId)
        {
            return _thirdPartyCallingService.Participants.FirstOrDefault(x => x.ParticipantId == participantId);
        }

        public IList<ThirdPartyParticipant> ThirdPartyParticipants()
        {
            return _thirdPartyCallingService.Participants;
        }

        public async Task<bool> MuteThirdPartyAsync(bool mute, int participantId)
        {
            var result = await _thirdPartyCallingService.Mute(mute, participantId);
            return result;
        }

        public async Task<bool> HangUpThirdPartyAsync(int participantId)
        {
            var result = await _thirdPartyCallingService.HangUp(participantId);
            return result;
        }

        public async Task<bool> ConfirmThirdPartyParticipant(int participantId, bool confirm)
        {
            var result = await _thirdPartyCallingService.ConfirmThirdPartyParticipant(participantId, confirm);
            return result;
        }

        #region Begin of video waiting

        /// <summary>
        /// The guard on Enabled keeps a second call from starting the timer twice or subscribing
        /// the handler twice. The connection time is kept in the call flow service, so reopening
        /// the screen resumes the bar rather than restarting it. For example, 2500 ms after
        /// connecting, progress starts at 0.25 and reaches 1.0 after 150 more ticks. The starting
        /// value is written to the field, so no change notification is raised until the first tick.
        /// </summary>
        public void StartBeginVideoProgress()
        {
            if (!_beginVideoTimer.Enabled)
            {
                if (_callFlowService.ConnectedToRoomAt == default(DateTime))
                {
                    _callFlowService.ConnectedToRoomAt = DateTime.UtcNow;
                }
                var millisecondsTimePassed = (DateTime.UtcNow - _callFlowService.ConnectedToRoomAt).TotalMilliseconds;
                _beginVideoProgress = millisecondsTimePassed / ProgressMaxValue;

                _beginVideoTimer.Start();
                _beginVideoTimer.Elapsed += BeginVideoTimerOnElapsed;
            }
        }

        /// <summary>
        /// Unsubscribes before stopping so that no further ticks reach the handler. It resets
        /// progress silently, without notification.
        /// </summary>
        public void StopBeginVideoProgress()
        {
            _beginVideoTimer.Elapsed -= BeginVideoTimerOnElapsed;
            _beginVideoTimer.Stop();
            _beginVideoProgress = 0.0;
        }

        #endregion

        public override async Task Load()
        {
            // base.Load may return null, so it falls back to a completed task before awaiting.
            await (base.Load() ?? Task.CompletedTask);

            await Task.WhenAll(ShareCallViewModel.Load());
        }

        /// <summary>
        /// async void, so callers cannot await it, and a fault in the hangup surfaces on the
        /// synchronization context. Setting ConnectedToRoomAt back to default makes the next video
        /// wait start from zero. On Android, the view model's subscriptions are torn down here as
        /// well.
        /// </summary>
        public virtual async void FinishCall(bool sendHangup)
        {
            LogHelper.Call(Tag, nameof(FinishCall), $"SendHangup: {sendHangup}");
            // Set first; OnNetworkConnectivityChanged checks it so a lost connection does not
            // finish the call twice.
            IsFinishedCall = true;
            _callFlowService.ConnectedToRoomAt = default(DateTime);
            _durationTimer.Stop();
            _thirdPartyCallingService.OnFinishCall();
            if (ApplicationSettings.DeviceType == DeviceType.Android) 
            {
                Destroy();
            }
            // Closes the "End Call" confirmation if it is still open; the id matches the one built
            // in FinishCallWithConfirmation.
            Dialogs.Find(nameof(FinishCallWithConfirmation) + "DialogId")?.Close();

            if (sendHangup)
            {
                await _callFlowService.HangupCall();
            }

            // Without a network, the call state is reset locally, because nothing from the server
            // will reset it.
            if (!IsNetworkConnected)
            {
                _callFlowService.ResetCall();
            }

            // Raised last, after the timers are stopped and the call state is settled, so
            // subscribers see a finished call.
            OnCallFinished();
        }

        public override void Destroy()
        {
            _durationTimer.Elapsed -= TimerOnElapsed;
            StopBeginVideoProgress();

            _thirdPartyCallingService.ParticipantUpdated -= ThirdPartyCallingServiceOnParticipantUpdated;
            _thirdPartyCallingService.ParticipantRemoved -= ThirdPartyCallingServiceOnParticipantRemoved;

            ChatService.ChatReady -= ChatServiceChatReady;
            ChatService.NewChatMessagesCountChanged -= ChatServiceNewMessagesCountChanged;
            ChatService.MessageAppended -= ChatServiceMessageAppended;
            ShareCallViewModel.Destroy();

            base.Destroy();
        }

        /// <summary>
        /// Only confirming the dialog ends the call, and it always sends a hangup to the server.
        /// </summary>
        public void FinishCallWithConfirmation()
        {
            ConfirmationDialogModel.Create(nameof(FinishCallWithConfirmation) + "DialogId")
                                   .Show("End Call", "Are you sure you'd like to disconnect?",
                                        () =>
                                        {
                                            FinishCall(sendHangup: true);
                                        },
                                        "End Call");
        }

        public async Task<bool> SendChatMessageAsync()
        {
            // The trimmed text is captured before MessageToBeSent is cleared, because clearing it
            // first would lose the message and make CanSend false. For example, "  hi " is sent as
            // "hi".
            var message = MessageToBeSent?.Trim();

            if (CanSend)
            {
                MessageToBeSent = null;
                var result = await ChatService.SendMessage(message, UserId, UserImageKey);
                return result;
            }

            return false;
        }

        /// <summary>
        /// Ignored when there is no call or the call already completed successfully. A null message
        /// becomes a generic text. The error is logged only when a code is present, and the log
        /// runs on a background task that is not awaited. The dialog is shown either way and is
        /// reused through a fixed id.
        /// </summary>
        public void OnTwilioError(int? code, string eventName, string message)
        {
            if (_callFlowService.CallInfo == null || _callFlowService.CallInfo.CallCompletedSuccesfully)
                return;

            message = message ?? "Unknown twilio error";

            if (code != null)
            {
                SendTwilioError(code, eventName, message);
            }

            OkDialogModel
                .GetOrCreate("TwilioErrorDialogId")
                .Show("Error", message, null);
        }

        protected void StartDurationTimer()
        {
            _durationTimer.Start();
        }

        private Task SendTwilioError(int? code, string eventName, string message)
        {
            return Task.Factory.StartNew((() => _logService.SendErrorLog(CallId, code, eventName, message)));
        }

        private void BeginVideoTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                BeginVideoProgress += 0.005;
                if (BeginVideoProgress >= 1.0)
                {
                    StopBeginVideoProgress();
                }
            });
        }

        /// <summary>
        /// Losing the network finishes the call without a hangup, since the request could not reach
        /// the server. The IsFinishedCall check keeps an already finished call from being finished
        /// again.
        /// </summary>
        protected override void OnNetworkConnectivityChanged(object sender, EventArgs e)
        {
            if (!IsNetworkConnected && !IsFinishedCall)
            {
                FinishCall(false);
            }
            base.OnNetworkConnectivityChanged(sender, e);
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                CallDuration = CallDuration.Add(TimeSpan.FromSeconds(1));
            });
        }

        private void ChatServiceChatReady(object sender, bool e)
        {
            OnPropertyChanged(nameof(IsChatReady));
        }

        private void ChatServiceNewMessagesCountChanged(object sender, int newMessagesCount)
        {
            OnPropertyChanged(nameof(NewChatMessagesCountText));
        }

        private void ChatServiceMessageAppended(object sender, ChatMessageModel chatMessageModel)
        {
            OnPropertyChanged(nameof(ChatMessages));
        }

        /// <summary>
        /// A participant change can change whether the limit is reached, so CanAddThirdParty is
        /// re-notified on the main thread before the event is forwarded.
        /// </summary>
        private void ThirdPartyCallingServiceOnParticipantUpdated(object sender, (ThirdPartyParticipant thirdPartyParticipant, Notification notification) e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                OnPropertyChanged(nameof(CanAddThirdParty));
                ThirdPartyParticipantUpdated?.Invoke(this, e);
            });
        }

        private void ThirdPartyCallingServiceOnParticipantRemoved(object sender, (ThirdPartyParticipant thirdPartyParticipant, Notification notification) e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                OnPropertyChanged(nameof(CanAddThirdParty));
                ThirdPartyParticipantRemoved?.Invoke(this, e);
            });
        }
    }
}
