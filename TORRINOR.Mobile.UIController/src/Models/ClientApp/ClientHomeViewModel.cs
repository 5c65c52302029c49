/*
 * Runs the client home screen, which shows one of three child view models that it builds itself:
 * quick dial, on-demand call and scheduled appointments. CurrentViewModel starts on quick dial.
 * Property changes from the children and the call-completed event move it to scheduled
 * appointments while a scheduled call is in progress, or to on-demand calls when quick dial has no
 * entries or a call ends. Load does nothing until the user is signed in, the network and updates
 * service are connected and initial data is loaded. It then checks notification permission once
 * per sign-in and loads compatibility, the push token and all three children in parallel. Destroy
 * removes the handlers added here and destroys the children.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.ClientApp
{
    public class ClientHomeViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Key of the loading process registered around the hub-connected Load. It is also removed
        /// on sign-out and on network loss, so an interrupted load does not leave the process
        /// registered.
        /// </summary>
        private const string InitialLoadingProcessId = "ClientHomeViewModel.InitialLoadingProcessId";

        private readonly IPushNotificationService _pushNotificationService;
        private readonly IPermissionManager _permissionManager;
        private readonly ICompatibilityManager _compatibilityManager;
        private readonly IClientCallStateManager _clientCallStateManager;
        private readonly IUpdatesService _updatesService;
        private readonly IConnectionController _connectionController;

        /// <summary>
        /// The constructor assigns this field directly, which skips the null check and
        /// PropertyChanged before any view is bound.
        /// </summary>
        private NorlaroViewModelBase _currentViewModel;

        /// <summary>
        /// Makes the notification-permission check run once per sign-in;
        /// UserServiceAuthControllerOnUserSignOut resets it.
        /// </summary>
        private bool _isPermissionsChecked;
        /// <summary>
        /// Set while a Load batch is running, so a second Load (for example a page appearing while
        /// the hub reconnects) returns instead of starting the same five tasks again. It is read
        /// and set under _loadingLock.
        /// </summary>
        private bool _loading;
        private readonly object _loadingLock = new object();

        public IAppearanceManager AppearanceManager { get; }

        public OnDemandCallViewModel OnDemandCallViewModel { get; }

        public QuickDialModeViewModel QuickDialViewModel { get; }

        public ScheduledAppointmentsViewModel ScheduledAppointmentsViewModel { get; }

        public NorlaroViewModelBase CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                // Assigning the same instance raises no event. Null is rejected so the bound view
                // always has a child to show.
                if (_currentViewModel == value)
                    return;
                _currentViewModel = value ?? throw new ArgumentNullException(nameof(value));
                OnPropertyChanged(nameof(CurrentViewModel));
            }
        }

        /// <summary>
        /// Resolved from the container on every read and not cached.
        /// </summary>
        public int BrandingSkinId => IoCHelper.Resolve<IAppInfoService>().Instance.SkinId;

        public ClientHomeViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IQuickDialService quickDialService,
            IDictionaryService dictionaryService,
            ISheduledCallService sheduledCallService,
            IClientCallService clientCallService,
            IUpdatesService updatesService,
            ICompatibilityManager compatibilityManager,
            IPushNotificationService pushNotificationService,
            IProcessStorage processStorage,
            IClientCallStateManager clientCallStateManager,
            IPermissionManager permissionManager,
            IDateTimeProvider dateTimeProvider,
            IAppearanceManager appearanceManager,
            IConnectionController connectionController,
            ICustomFormManager customFormManager,
            IRedialService redialService,
            IMembershipService membershipService,
            IImageStoreInfoService imageStoreInfoService,
            IUserServiceAuthController userServiceAuthController,
            ICultureInfoProvider cultureInfoProvider)
            : base(clientCallService, validationContainer, dialogs, userService, updatesService, processStorage, clientCallStateManager, connectionController, userServiceAuthController)
        {
            _pushNotificationService = pushNotificationService;
            _permissionManager = permissionManager;
            _compatibilityManager = compatibilityManager;
            _clientCallStateManager = clientCallStateManager;
            _updatesService = updatesService;
            _connectionController = connectionController;
            AppearanceManager = appearanceManager;

            _clientCallStateManager.CallCompleted += ClientCallStateManagerOnCallCompleted;

            QuickDialViewModel = new QuickDialModeViewModel(this,
                quickDialService,
                validationContainer,
                dialogs,
                userService,
                processStorage,
                clientCallStateManager,
                customFormManager,
                userServiceAuthController,
                updatesService,
                membershipService);

            OnDemandCallViewModel = new OnDemandCallViewModel(
                clientCallStateManager,
                dictionaryService,
                validationContainer,
                dialogs,
                userService,
                updatesService,
                processStorage,
                customFormManager,
                redialService,
                membershipService,
                imageStoreInfoService,
                userServiceAuthController);

            ScheduledAppointmentsViewModel = new ScheduledAppointmentsViewModel(
                validationContainer,
                dialogs,
                userService,
                processStorage,
                sheduledCallService,
                dateTimeProvider,
                updatesService,
                userServiceAuthController,
                cultureInfoProvider,
                imageStoreInfoService);
            ScheduledAppointmentsViewModel.ClientCallStateManager = clientCallStateManager;

            QuickDialViewModel.PropertyChanged += QuickDialViewModelOnPropertyChanged;
            ScheduledAppointmentsViewModel.PropertyChanged += ScheduledAppointmentsViewModelOnPropertyChanged;

            // Quick dial is the first screen; SetProperViewModelIfNeeded moves away from it once
            // the child reports it has no quick dials.
            _currentViewModel = QuickDialViewModel;
            _connectionController.RestoreConnection(false, true);
        }

        public override async Task Load()
        {
            await base.Load();

            // If any condition is false, Load stops after base.Load; a later call, such as the
            // hub-connected handler, tries again.
            if (!UserService.IsAuthenticated || !IsNetworkConnected || !_updatesService.IsConnected || !_connectionController.InitialDataLoaded)
                return;
            // Runs before the loading guard, so permissions are checked even when another load is
            // already in flight. The flag is set before the call, so a re-entrant Load does not
            // repeat it.
            if (!_isPermissionsChecked)
            {
                _isPermissionsChecked = true;
                CheckPermissions();
            }
            // The lock makes the test-and-set atomic: of two concurrent calls, only the first sees
            // false and goes on.
            lock (_loadingLock)
            {
                if (_loading)
                    return;
                _loading = true;
            }
            try
            {
                // The five tasks run concurrently. WhenAll rethrows if any of them fails, and then
                // the Clear below is skipped.
                await Task.WhenAll(
                    CheckServerCompatibility(),
                    UpdatePushToken(),
                    QuickDialViewModel.Load(),
                    OnDemandCallViewModel.Load(),
                    ScheduledAppointmentsViewModel.Load());
                ValidationContainer.Clear();
            }
            finally
            {
                // Reset outside the lock. It is also reset when an awaited task throws, so later
                // Loads can run again.
                _loading = false;
            }
        }

        public override void Destroy()
        {
            _clientCallStateManager.CallCompleted -= ClientCallStateManagerOnCallCompleted;
            QuickDialViewModel.PropertyChanged -= QuickDialViewModelOnPropertyChanged;
            ScheduledAppointmentsViewModel.PropertyChanged -= ScheduledAppointmentsViewModelOnPropertyChanged;
            // Children are destroyed after their handlers are removed, so property changes raised
            // during their teardown no longer reach this model.
            QuickDialViewModel.Destroy();
            OnDemandCallViewModel.Destroy();
            ScheduledAppointmentsViewModel.Destroy();
            base.Destroy();
        }

        private void CheckPermissions()
        {
            if (!UserService.IsAuthenticated)
                return;

            _permissionManager.CheckNotificationPermission();
        }

        private async Task CheckServerCompatibility()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;
            await _compatibilityManager.CheckServerCompatibilityIfNeeded();
        }

        private async Task UpdatePushToken()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;
            await _pushNotificationService.UpdateServerPlayerIdIfNeededAsync();
        }

        private void SetProperViewModelIfNeeded()
        {
            // A scheduled call in progress takes priority over everything else. Otherwise an empty
            // quick dial list that is currently shown falls back to on-demand calls. No branch
            // here selects quick dial again.
            if (ScheduledAppointmentsViewModel.IsScheduledCallInProgress)
            {
                CurrentViewModel = ScheduledAppointmentsViewModel;
                return;
            }

            if (!QuickDialViewModel.HasQuickDials && CurrentViewModel == QuickDialViewModel)
            {
                CurrentViewModel = OnDemandCallViewModel;
                return;
            }
        }

        private void ClientCallStateManagerOnCallCompleted(object sender, EventArgs e)
        {
            // After any call ends, the screen goes to on-demand calls unless a scheduled call is
            // still in progress.
            if (!ScheduledAppointmentsViewModel.IsScheduledCallInProgress)
                CurrentViewModel = OnDemandCallViewModel;
        }

        private void QuickDialViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The same property name is raised again on this model, so views bound through it
            // refresh.
            if (e.PropertyName == nameof(QuickDialViewModel.HasQuickDials))
            {
                SetProperViewModelIfNeeded();
                OnPropertyChanged(e.PropertyName);
            }
        }

        private void ScheduledAppointmentsViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScheduledAppointmentsViewModel.IsScheduledCallInProgress))
            {
                SetProperViewModelIfNeeded();
                OnPropertyChanged(e.PropertyName);
                return;
            }
            
            // The count is only forwarded; it does not change which child is shown.
            if (e.PropertyName == nameof(ScheduledAppointmentsViewModel.ScheduledCallsCount))
                OnPropertyChanged(e.PropertyName);
        }

        protected override void UserServiceAuthControllerOnUserSignOut(object sender, EventArgs e)
        {
            // Resetting the flag lets the next user who signs in get the permission check.
            _isPermissionsChecked = false;
            ProcessStorage.Remove(InitialLoadingProcessId);
            base.UserServiceAuthControllerOnUserSignOut(sender, e);
        }

        protected override void OnNetworkConnectivityChanged(object sender, EventArgs e)
        {
            base.OnNetworkConnectivityChanged(sender, e);
            if (!IsNetworkConnected)
            {
                // On losing the network, compatibility state and the loading process are dropped;
                // on reconnecting, nothing is cleared.
                _compatibilityManager.Clear();
                ProcessStorage.Remove(InitialLoadingProcessId);
            }
        }

        protected override void ConnectionControllerOnUpdatesHubConnected(object sender, EventArgs e)
        {
            // Load updates bound properties, so the work is posted to the main thread. The lambda
            // is async void, so the catch below keeps a failed Load from escaping it.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // The process is registered before Load and removed after it whether Load
                // succeeded or threw, because the exception is swallowed.
                ProcessStorage.TryToAddProcess(this, InitialLoadingProcessId, true);
                try
                {
                    await Load();
                }
                catch (Exception)
                {
                    // A failed load leaves the screen as it was; a later Load can run again.
                }
                ProcessStorage.Remove(InitialLoadingProcessId);
                // The base handler runs only after this model's load has finished.
                base.ConnectionControllerOnUpdatesHubConnected(sender, e);
            });
        }
    }
}
