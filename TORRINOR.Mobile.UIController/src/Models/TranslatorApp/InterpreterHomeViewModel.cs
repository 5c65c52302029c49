/*
 * Runs the interpreter's home screen. It owns four child view models, built in the constructor,
 * loaded together in Load and destroyed in Destroy. Load only proceeds when the user is signed in,
 * the network is up, the updates hub is connected and initial data is loaded. When the hub
 * connects, Load runs under a blocking process on the main thread. A new note triggers a reload of
 * the unread note count. A scheduled call in progress switches CurrentViewModel to the scheduled
 * appointments view. Network loss and sign-out clear the loading process.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment;
using Xamarin.Essentials;
using DeviceType = TORRINOR.Mobile.Common.Enums.DeviceType;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
	public class InterpreterHomeViewModel : CallStateViewModelBase
	{
		/// <summary>
		/// Process key. The hub-connected handler adds it, and the network-loss and sign-out
		/// handlers remove it.
		/// </summary>
		const string InitialLoadingProcessId = nameof(InterpreterHomeViewModel) + "." + nameof(InitialLoadingProcessId);

		/// <summary>
		/// Guards _loading, so a second Load that reaches the lock while one is running returns
		/// early.
		/// </summary>
		readonly object _loadingLock = new object();

		readonly ICompatibilityManager _compatibilityManager;
		readonly IInterpreterService _interpreterService;
		readonly IUpdatesService _updatesService;
		readonly IPermissionManager _permissionManager;
		readonly IConnectionController _connectionController;
		readonly INoteService _noteService;
		readonly IPushNotificationService _pushNotificationService;

		bool _loading;

		NorlaroViewModelBase _currentViewModel;

		bool _isMultiAccount;
		int _newNotesCount;
		bool _isPermissionsChecked;

		public InterpreterViewModel InterpreterViewModel { get; }
		public AppointmentsViewModel AppointmentsViewModel { get; }
		public CompletedAppointmentsViewModel CompletedAppointmentsViewModel { get; }
		public ScheduledAppointmentsViewModel ScheduledAppointmentsViewModel { get; }
		public IAppearanceManager AppearanceManager { get; }

		public bool IsMultiAccount
		{
			get => _isMultiAccount;

			set
			{
				if (_isMultiAccount == value)
				{
					return;
				}

				_isMultiAccount = value;
				OnPropertyChanged();
			}
		}

		public int NewNotesCount
		{
			get => _newNotesCount;
			set
			{
				if (_newNotesCount == value)
				{
					return;
				}

				_newNotesCount = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Ignores the same instance and throws on null.
		/// </summary>
		public NorlaroViewModelBase CurrentViewModel
		{
			get => _currentViewModel;
			set
			{
				if (ReferenceEquals(_currentViewModel, value))
				{
					return;
				}

				_currentViewModel = value ?? throw new ArgumentNullException(nameof(value));
				OnPropertyChanged();
			}
		}

		public InterpreterHomeViewModel(
			IValidationContainer validationContainer,
			IDialogStorage dialogs,
			IUserService userService,
			IInterpreterCallService interpreterCallService,
			IUpdatesService updatesService,
			IDateTimeProvider dateTimeProvider,
			IAppointmentService appointmentService,
			ICompatibilityManager compatibilityManager,
			IInterpreterService interpreterService,
			ISheduledCallService sheduledCallService,
			IProcessStorage processStorage,
			IPushNotificationService pushNotificationService,
			IAppCallStateManager appCallStateManager,
			IPermissionManager permissionManager,
			IAppearanceManager appearanceManager,
			IConnectionController connectionController,
			INoteService noteService,
			IUserServiceAuthController userServiceAuthController,
			ICultureInfoProvider cultureInfoProvider,
			IImageStoreInfoService imageStoreInfoService)
			: base(interpreterCallService, validationContainer, dialogs, userService, updatesService, processStorage, appCallStateManager, connectionController, userServiceAuthController)
		{
			_pushNotificationService = pushNotificationService;

			_permissionManager = permissionManager;
			_compatibilityManager = compatibilityManager;
			_interpreterService = interpreterService;
			_updatesService = updatesService;
			_connectionController = connectionController;
			_noteService = noteService;

			AppearanceManager = appearanceManager;

			// These children are built with the shared services and owned here: Load loads them
			// and Destroy destroys them.
			CompletedAppointmentsViewModel = new CompletedAppointmentsViewModel(validationContainer, dialogs, dateTimeProvider, processStorage, userService, appointmentService, userServiceAuthController, updatesService, cultureInfoProvider);
			InterpreterViewModel = new InterpreterViewModel(validationContainer, dialogs, userService, interpreterCallService, processStorage, userServiceAuthController, connectionController);
			AppointmentsViewModel = new AppointmentsViewModel(validationContainer, dateTimeProvider, dialogs, processStorage, userService, appointmentService, userServiceAuthController, updatesService, cultureInfoProvider);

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

			_updatesService.NewNoteCreated += UpdateSignalRServiceOnNewNoteCreated;
			ScheduledAppointmentsViewModel.PropertyChanged += ScheduledAppointmentsViewModelOnPropertyChanged;

			// Set through the field, so no change notification or null check runs during
			// construction.
			_currentViewModel = InterpreterViewModel;

			// The argument tells whether the device runs iOS.
			_connectionController.RestoreConnection(ApplicationSettings.DeviceType == DeviceType.IOS);
		}

		/// <summary>
		/// Each early check returns quietly. Once past them, permissions are checked once per
		/// sign-in and eight loads run concurrently through Task.WhenAll. Validation messages are
		/// cleared only if all eight finish without throwing.
		/// </summary>
		public async override Task Load()
		{
			await base.Load();

			if (!UserService.IsAuthenticated)
			{
				return;
			}

			if (!IsNetworkConnected)
			{
				return;
			}

			if (!_updatesService.IsConnected)
			{
				return;
			}

			if (!_connectionController.InitialDataLoaded)
			{
				return;
			}

			// Reset on sign-out, so the next signed-in user is checked again.
			if (!_isPermissionsChecked)
			{
				_isPermissionsChecked = true;
				CheckPermissions();
			}

			lock (_loadingLock)
			{
				if (_loading)
				{
					return;
				}

				_loading = true;
			}

			try
			{
				await Task.WhenAll(
					CheckServerCompatibility(), 
					UpdatePushToken(), 
					LoadInterpreterInfo(), 
					LoadNewNotesCount(),
					CompletedAppointmentsViewModel.Load(),
					InterpreterViewModel.Load(),
					AppointmentsViewModel.Load(),
					ScheduledAppointmentsViewModel.Load());

				ValidationContainer.Clear();
			}
			finally
			{
				// Also reset when an awaited task throws, so later loads can run again.
				_loading = false;
			}
		}

		/// <summary>
		/// Unsubscribes before destroying the children, so later events do not reach torn-down
		/// objects.
		/// </summary>
		public override void Destroy()
		{
			_updatesService.NewNoteCreated -= UpdateSignalRServiceOnNewNoteCreated;
			ScheduledAppointmentsViewModel.PropertyChanged -= ScheduledAppointmentsViewModelOnPropertyChanged;

			CompletedAppointmentsViewModel.Destroy();
			InterpreterViewModel.Destroy();
			AppointmentsViewModel.Destroy();
			ScheduledAppointmentsViewModel.Destroy();

			base.Destroy();
		}

		void CheckPermissions()
		{
			if (!UserService.IsAuthenticated)
			{
				return;
			}

			_permissionManager.CheckNotificationPermission();
		}

		/// <summary>
		/// Like the loaders below, this checks sign-in and network itself, so it also works when
		/// called apart from Load. LoadNewNotesCount is called that way from the note event.
		/// </summary>
		async Task CheckServerCompatibility()
		{
			if (!UserService.IsAuthenticated)
			{
				return;
			}

			if (!IsNetworkConnected)
			{
				return;
			}

			await _compatibilityManager.CheckServerCompatibilityIfNeeded();
		}

		async Task UpdatePushToken()
		{
			if (!UserService.IsAuthenticated)
			{
				return;
			}

			if (!IsNetworkConnected)
			{
				return;
			}

			await _pushNotificationService.UpdateServerPlayerIdIfNeededAsync();
		}

		async Task LoadInterpreterInfo()
		{
			if (!UserService.IsAuthenticated)
			{
				return;
			}

			if (!IsNetworkConnected)
			{
				return;
			}

			var interpreterInfo = await _interpreterService.GetInterpreterInfo().GetResultAsync();
			// A null result leaves IsMultiAccount unchanged.
			if (interpreterInfo != null)
			{
				IsMultiAccount = interpreterInfo.IsMultiAccount;
			}
		}

		async Task LoadNewNotesCount()
		{
			if (!UserService.IsAuthenticated)
			{
				return;
			}

			if (!IsNetworkConnected)
			{
				return;
			}

			var newNotesCount = await _noteService.GetNewNotesCount();

			// A null result sets the count to 0 instead of keeping the old value.
			if (newNotesCount != null)
			{
				NewNotesCount = newNotesCount.TotalNewNotes;
			}
			else
			{
				NewNotesCount = 0;
			}
		}

		/// <summary>
		/// Before switching, marks updates as online and restores the connection. Nothing here ever
		/// switches the view back.
		/// </summary>
		void SetProperViewModelIfNeeded()
		{
			if (ScheduledAppointmentsViewModel.IsScheduledCallInProgress)
			{
				_updatesService.IsOnline = true;
				_connectionController.RestoreConnection(ApplicationSettings.DeviceType == DeviceType.IOS);
				CurrentViewModel = ScheduledAppointmentsViewModel;
			}
		}

		void UpdateSignalRServiceOnNewNoteCreated(object sender, NoteModel e)
		{
			// The count and the validation container are updated on the main thread.
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				await LoadNewNotesCount();

				ValidationContainer.Clear();
			});
		}

		void ScheduledAppointmentsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Re-raises only these two property names from the child as this view model's own
			// notifications. For the in-progress change, the current view may switch first.
			if (e.PropertyName == nameof(ScheduledAppointmentsViewModel.IsScheduledCallInProgress))
			{
				SetProperViewModelIfNeeded();
				OnPropertyChanged(e.PropertyName);
			}
			else if (e.PropertyName == nameof(ScheduledAppointmentsViewModel.ScheduledCallsCount))
			{
				OnPropertyChanged(e.PropertyName);
			}
		}

		protected override void OnNetworkConnectivityChanged(object sender, EventArgs e)
		{
			base.OnNetworkConnectivityChanged(sender, e);

			// On network loss, compatibility state is cleared and the loading process is removed.
			if (!IsNetworkConnected)
			{
				_compatibilityManager.Clear();
				ProcessStorage.Remove(InitialLoadingProcessId);
			}
		}

		protected override void UserServiceAuthControllerOnUserSignOut(object sender, EventArgs e)
		{
			// Lets the next Load check permissions again.
			_isPermissionsChecked = false;
			ProcessStorage.Remove(InitialLoadingProcessId);
			base.UserServiceAuthControllerOnUserSignOut(sender, e);
		}

		/// <summary>
		/// On the main thread, adds the blocking process, runs Load and swallows any exception. It
		/// then removes the process, and only after that runs the base handler, so base handling
		/// follows a finished or failed load.
		/// </summary>
		protected override void ConnectionControllerOnUpdatesHubConnected(object sender, EventArgs e)
		{
			MainThread.BeginInvokeOnMainThread(async () =>
			{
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

				base.ConnectionControllerOnUpdatesHubConnected(sender, e);
			});
		}
	}
}
