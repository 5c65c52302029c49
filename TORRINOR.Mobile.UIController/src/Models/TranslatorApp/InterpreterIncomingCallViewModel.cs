/*
 * Backs the screen for a call offered to the interpreter. The constructor copies the language
 * pair, service type, media kind and master company from the call state manager's current call
 * info, and seeds Progress with the share of the timeout already used. StartProgress runs a 200 ms
 * timer whose handler recomputes that share on the main thread until it reaches 1; StopProgress,
 * also called from Destroy, detaches and stops that timer. AcceptCall checks authentication,
 * network and microphone permission (plus camera permission for video) before asking the call
 * service to pick the call inside a UI-blocking process, while CancelCall refuses the call
 * directly.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
    public class InterpreterIncomingCallViewModel : InterpreterCallProcessViewModel
    {
        /// <summary>
        /// Milliseconds between timer ticks; a lower value updates the progress bar more often but
        /// queues more main-thread dispatches.
        /// </summary>
        private const int ProgressTimerInterval = 200;

        private readonly IPermissionManager _permissionManager;
        private readonly IInterpreterCallService _interpreterCallService;

        private readonly IInterpreterCallStateManager _interpreterCallStateManager;
        /// <summary>
        /// Created once per view model with the interval above, but not started until StartProgress
        /// runs.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer(ProgressTimerInterval);

        private float _progress;
        /// <summary>
        /// Progress is a fraction of ActualTimePassed over Timeout, so 15 of a 30 timeout gives
        /// 0.5. The setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        public float Progress { get => _progress; set { if (_progress == value) { return; } _progress = value; OnPropertyChanged(); } }
        /// <summary>
        /// Set only when the call info carries client info; otherwise it stays null.
        /// </summary>
        public string MasterCompany { get; private set; }
        public bool IsVideo { get; private set; }
        public InterpreterIncomingCallViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IInterpreterCallService intepreterCallService,
            IChatService chatService,
            IUserService userService,
            ILogService logService,
            IProcessStorage processStorage,
            IAppInfoService appInfoService,
            IInterpreterCallStateManager interpreterCallStateManager,
            IPermissionManager permissionManager,
            IUserServiceAuthController userServiceAuthController,
            IThirdPartyCallingService thirdPartyCallingService,
            IPhoneNumberService phoneNumberService,
            IImageStoreInfoService imageStoreInfoService)
            : base(
                  validationContainer,
                  dialogs,
                  intepreterCallService,
                  chatService,
                  userService,
                  logService,
                  processStorage,
                  appInfoService,
                  interpreterCallStateManager,
                  userServiceAuthController,
                  thirdPartyCallingService,
                  phoneNumberService,
                  imageStoreInfoService)
        {
            _permissionManager = permissionManager;
            _interpreterCallService = intepreterCallService;
            _interpreterCallStateManager = interpreterCallStateManager;

            // With no current call info, the labels, IsVideo, Progress and MasterCompany all keep
            // their defaults.
            if (_interpreterCallStateManager.CallInfo != null)
            {
                IsVideo = _interpreterCallStateManager.CallInfo.IsVideo;

                LanguagesFormated = $"{_interpreterCallStateManager.CallInfo.LanguageFromName} > {_interpreterCallStateManager.CallInfo.LanguageToName}";
                ServiceTypeFormated = _interpreterCallStateManager.CallInfo.ServiceTypeName;

                // Skipping a zero timeout avoids dividing by zero; Progress then stays 0 until the
                // timer handler runs.
                if (_interpreterCallStateManager.CallInfo.Timeout != 0)
                {
                    Progress = _interpreterCallStateManager.CallInfo.ActualTimePassed / _interpreterCallStateManager.CallInfo.Timeout;
                }

                // The name is read from CallInfo itself, but it is copied only when ClientInfo is
                // present.
                if (_interpreterCallStateManager.CallInfo.ClientInfo != null)
                {
                    MasterCompany = _interpreterCallStateManager.CallInfo.MasterCompanyName;
                }
            }
        }

        public override async Task Load()
        {
            await base.Load();
        }

        /// <summary>
        /// Sends the refusal without the authentication, network or permission checks that
        /// AcceptCall makes.
        /// </summary>
        public void CancelCall()
        {
            _interpreterCallService.RefuseCall();
        }

        public async Task AcceptCall()
        {
            // Each early return in this method exits without adding a validation message, so the
            // screen shows no error.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // This reads the call service's CallInfo, not the state manager's copy that the
            // constructor used.
            var callInfo = _interpreterCallService?.CallInfo;
            if (callInfo == null)
            {
                return;
            }

            // Without audio permission the call is left as it is; only video calls also require
            // camera permission.
            if (_permissionManager.CheckAudioPermission() == false)
            {
                return;
            }

            if (callInfo.IsVideo)
            {
                if (_permissionManager.CheckCameraPermission() == false)
                {
                    return;
                }
            }

            // Runs the pick request as a UI-blocking process, keyed by the name
            // "InterpreterIncomingCallViewModel.AcceptCall".
            await StartUIBlockingProcessIfNeeded(
                nameof(InterpreterIncomingCallViewModel) + "." + nameof(AcceptCall),
                async () =>
                {
                    // Clearing first keeps a failure message from an earlier attempt from
                    // lingering.
                    ValidationContainer.Clear();

                    var response = await _interpreterCallService.PickCall();
                    // A failed pick adds one generic message; details from the response are not
                    // shown.
                    if (!response.Success)
                    {
                        const string message = "Cannot answer the call.";
                        ValidationContainer.Add(new ValidationMessage(message));
                    }
                });
        }

        /// <summary>
        /// The Enabled guard stops repeated calls from starting the timer again and from attaching
        /// the handler more than once while it runs.
        /// </summary>
        public void StartProgress()
        {
            if (!_timer.Enabled)
            {
                _timer.Start();
                _timer.Elapsed += TimerOnElapsed;
            }
        }

        /// <summary>
        /// Calling this when the timer is already stopped has no effect, because removing an
        /// unattached handler and stopping a stopped timer both do nothing.
        /// </summary>
        public void StopProgress()
        {
            _timer.Elapsed -= TimerOnElapsed;
            _timer.Stop();
        }

        public override void Destroy()
        {
            // Stops the timer before base teardown, so the timer stops calling into this view
            // model once it is destroyed.
            StopProgress();

            base.Destroy();
        }

        /// <summary>
        /// Any state other than Incoming tells the caller to close this screen.
        /// </summary>
        public override bool ShouldCloseIncomingCall()
        {
            return !(_interpreterCallStateManager.State == InterpreterCallerStateEnum.Incoming);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the update is moved onto
        /// the main thread before Progress changes.
        /// </summary>
        private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(
                () =>
                {
                    if (_interpreterCallService.CallInfo != null && _interpreterCallService.CallInfo.Timeout != 0)
                    {
                        Progress = _interpreterCallStateManager.CallInfo.ActualTimePassed / _interpreterCallStateManager.CallInfo.Timeout;
                        
                        // Reaching 1, for example 30 passed of a 30 timeout, stops the timer from
                        // inside its own handler.
                        if (Progress >= 1)
                        {
                            StopProgress();
                        }
                    }
                    else
                    {
                        // Without usable call info, the bar is shown full and updates stop.
                        Progress = 1;
                        StopProgress();
                    }
                });
        }
    }
}
