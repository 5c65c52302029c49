/*
 * Drives the interpreter's online/offline switch. IsOnline starts from the call service's
 * IsConnected and is refreshed on Load. After that it follows the connection controller's
 * call-flow hub connected and disconnected events, each applied on the main thread.
 * SwitchOnlineState asks the call service to toggle but never sets IsOnline itself, so within this
 * class the flag changes only on Load or on those events. Destroy removes both handlers.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
    public class InterpreterViewModel : NorlaroViewModelBase
    {
        private readonly IUserService _userService;
        private readonly IInterpreterCallService _interpreterCallService;
        private readonly IConnectionController _connectionController;

        private bool _isOnline;
        /// <summary>
        /// The derived labels have no setters, so changing IsOnline raises PropertyChanged for them
        /// too. Going from false to true turns "Offline" and "Click to Go Online" into "Online" and
        /// "Click to Go Offline".
        /// </summary>
        public bool IsOnline { get => _isOnline; set { if (_isOnline == value) { return; } _isOnline = value; OnPropertyChanged(); OnPropertyChanged(nameof(OnlineStatusFormated)); OnPropertyChanged(nameof(ButtonLabelFormated)); } }
        public string OnlineStatusFormated => IsOnline ? "Online" : "Offline";
        public string ButtonLabelFormated => IsOnline ? "Click to Go Offline" : "Click to Go Online";

        public InterpreterViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IInterpreterCallService interpreterCallService,
            IProcessStorage processStorage,
            IUserServiceAuthController userServiceAuthController,
            IConnectionController connectionController)
            : base(
                  validationContainer,
                  dialogs,
                  userService,
                  processStorage,
                  userServiceAuthController)
        {
            _userService = userService;
            _interpreterCallService = interpreterCallService;
            _connectionController = connectionController;
            // Assigned to the field rather than the property, so no PropertyChanged is raised
            // during construction.
            _isOnline = _interpreterCallService.IsConnected;

            _connectionController.CallFlowHubConnected += ConnectionControllerOnCallFlowHubConnected;
            _connectionController.CallFlowHubDisconnected += ConnectionControllerOnCallFlowHubDisconnected;
        }

        public override async Task Load()
        {
            await base.Load();

            IsOnline = _interpreterCallService.IsConnected;
        }

        public async void SwitchOnlineState()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // A user who is not enabled leaves the online state untouched.
            if (!_userService.CheckIfUserIsEnabled())
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(
                RuntimeInfoHelper.CallerMethodFullName(this, nameof(SwitchOnlineState)),
                async () =>
                {
                    ValidationContainer.Clear();

                    // The toggle's outcome reaches IsOnline only through the hub events or a later
                    // Load.
                    await _interpreterCallService.SwitchEnabled();
                });
        }

        public override void Destroy()
        {
            // Without these removals, the controller keeps a reference to this view model and
            // keeps updating it after teardown.
            _connectionController.CallFlowHubConnected -= ConnectionControllerOnCallFlowHubConnected;
            _connectionController.CallFlowHubDisconnected -= ConnectionControllerOnCallFlowHubDisconnected;

            base.Destroy();
        }

        private void ConnectionControllerOnCallFlowHubDisconnected(object sender, EventArgs e)
        {
            // Moved onto the main thread because IsOnline drives bound labels.
            MainThread.BeginInvokeOnMainThread(() => { IsOnline = false; });
        }

        private void ConnectionControllerOnCallFlowHubConnected(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() => { IsOnline = true; });
        }
    }
}
