/*
 * Keeps an online flag for the call-flow hub in step with connection events, and re-raises
 * caller-state and updates-hub events with this view model as sender. Updates-hub and caller-state
 * handlers are attached in the constructor and removed in Destroy. Call-flow hub handlers are
 * attached only between Activate and Deactivate, so IsOnline follows those events only while
 * active. Load restores the connection and then re-reads the call-flow service's state, which
 * picks up changes missed while inactive. Every hub handler moves to the main thread before
 * raising an event or setting IsOnline.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Base
{
    public abstract class CallStateViewModelBase : NorlaroViewModelBase
    {
        private readonly IAppCallStateManager _appCallStateManager;
        private readonly IConnectionController _connectionController;
        private readonly ICallFlowService _callFlowService;

        /// <summary>
        /// Seeded from the call-flow service in the constructor and afterwards changed only through
        /// the IsOnline setter.
        /// </summary>
        private bool _isOnline;

        protected IUpdatesService UpdatesService { get; }

        /// <summary>
        /// Setting the same value raises nothing; a change also notifies OnlineStatusFormated.
        /// </summary>
        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                if (_isOnline == value)
                {
                    return;
                }
                _isOnline = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(OnlineStatusFormated));
            }
        }

        /// <summary>
        /// Derived from IsOnline and raises no notification of its own; the IsOnline setter
        /// notifies it on each real change.
        /// </summary>
        public string OnlineStatusFormated
        {
            get
            {
                if (!IsOnline)
                {
                    return "Offline";
                }

                return "Online";
            }
        }

        public event EventHandler CallerStateChanged;
        public event EventHandler UpdateHubConnected;
        public event EventHandler UpdateHubDisconnected;

        protected CallStateViewModelBase(ICallFlowService callFlowService, 
            IValidationContainer validationContainer, IDialogStorage dialogs,
            IUserService userService, IUpdatesService updatesService, IProcessStorage processStorage, 
            IAppCallStateManager appCallStateManager, IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController) : base(validationContainer, dialogs, userService,
            processStorage, userServiceAuthController)
        {
            UpdatesService = updatesService;

            _appCallStateManager = appCallStateManager;
            _connectionController = connectionController;
            _callFlowService = callFlowService;
            _connectionController.UpdatesHubConnected += ConnectionControllerOnUpdatesHubConnected;
            _connectionController.UpdatesHubDisconnected += ConnectionControllerOnUpdatesHubDisconnected;

            _appCallStateManager.CallerStateChanged += AppCallStateManagerOnCallerStateChanged;

            // Written to the field rather than the property, so construction raises no change
            // notification.
            _isOnline = _callFlowService.IsConnected;
        }

        public override void Activate()
        {
            // Stops a second Activate from attaching the call-flow handlers again, which would
            // need two Deactivate calls to detach.
            if (IsActivated)
            {
                return;
            }
            _connectionController.CallFlowHubConnected += ConnectionControllerOnCallFlowHubConnected;
            _connectionController.CallFlowHubDisconnected += ConnectionControllerOnCallFlowHubDisconnected;

            base.Activate();
        }

        // Public overridden async load
        public override async Task Load()
        {
            await base.Load();
            // The application state is not ignored on the phone apps.
            _connectionController.RestoreConnection(false, true);

            // Goes through the property, so a changed state is notified to the view.
            IsOnline = _callFlowService.IsConnected;
        }

        public override void Deactivate()
        {
            // Pairs with Activate; after this, call-flow hub events no longer touch IsOnline until
            // the next Activate.
            _connectionController.CallFlowHubConnected -= ConnectionControllerOnCallFlowHubConnected;
            _connectionController.CallFlowHubDisconnected -= ConnectionControllerOnCallFlowHubDisconnected;

            base.Deactivate();
        }

        public override void Destroy()
        {
            // Mirrors the constructor's subscriptions; until they are removed, the controller and
            // state manager hold references to this instance through their handler lists.
            _connectionController.UpdatesHubConnected -= ConnectionControllerOnUpdatesHubConnected;
            _connectionController.UpdatesHubDisconnected -= ConnectionControllerOnUpdatesHubDisconnected;

            _appCallStateManager.CallerStateChanged -= AppCallStateManagerOnCallerStateChanged;
            base.Destroy();
        }

        /// <summary>
        /// Re-raises with this view model as sender and empty arguments, so the manager's original
        /// sender and arguments are not passed on.
        /// </summary>
        protected virtual void AppCallStateManagerOnCallerStateChanged(object sender, EventArgs e)
        {
            CallerStateChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void ConnectionControllerOnUpdatesHubConnected(object sender, EventArgs e)
        {
            // Posted to the main thread, so subscribers run on the UI thread whatever thread the
            // controller raises this from.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                UpdateHubConnected?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void ConnectionControllerOnUpdatesHubDisconnected(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                UpdateHubDisconnected?.Invoke(this, EventArgs.Empty);
            });
        }

        private void ConnectionControllerOnCallFlowHubDisconnected(object sender, EventArgs e)
        {
            // Setting the property on the main thread keeps both property-changed notifications on
            // the UI thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsOnline = false;

            });
        }

        private void ConnectionControllerOnCallFlowHubConnected(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsOnline = true;

            });
        }
    }
}
