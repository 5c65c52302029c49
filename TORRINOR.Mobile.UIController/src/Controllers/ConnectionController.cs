/*
 * Keeps two SignalR hubs, the updates hub and the call flow hub, connected while the user is
 * signed in, the device has internet access and the app is in the foreground, unless a caller says
 * to ignore the foreground check. Sign-in, hub closures, connectivity changes, the updates service
 * going online or offline and a 30-second timer all lead into the restore methods. Each hub is
 * guarded twice: a restoring flag under one lock drops overlapping restores, and a stored connect
 * task under a second lock keeps one retry loop per hub. The updates hub only counts as done once
 * its initial data has loaded, and that flag is cleared on close or sign-out so the next connect
 * loads it again.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Xamarin.Essentials;
using ApplicationSettings = TORRINOR.Mobile.Common.ApplicationSettings;

namespace TORRINOR.Mobile.UIController.Controllers
{
    public class ConnectionController : IConnectionController
    {
        #region Constants

        /// <summary>
        /// Each hub has one lock for its restoring flag and one for its connect and disconnect
        /// tasks, so work on one hub takes no lock of the other.
        /// </summary>
        private readonly object _restoreUpdatesHubLock = new object();
        /// <summary>
        /// Shared by the connect and disconnect task fields of the updates hub, so starting a
        /// connect and starting a disconnect cannot interleave inside the lock.
        /// </summary>
        private readonly object _connectionUpdatesHubLock = new object();

        private readonly object _restoreCallFlowHubLock = new object();
        private readonly object _connectionCallFlowHubLock = new object();

        /// <summary>
        /// Ids under which a blocking process is registered while a hub is connecting; the same id
        /// is removed once the hub settles.
        /// </summary>
        private const string UpdatesHubConnectionProcessId = "UpdatesHubConnectionProcessId";
        private const string CallFlowHubConnectionProcessId = "CallFlowHubConnectionProcessId";

        /// <summary>
        /// Retry limits: at most 1024 attempts per connect loop, each failed attempt waiting 128 ms
        /// times the attempt number, capped at 20000 ms.
        /// </summary>
        private const int ConnectionMaxCount = 1024;
        private const int ConnectionDelayTimeout = 128; //Milliseconds
        private const int ConnectionMaxTimeout = 20000; //Milliseconds
        /// <summary>
        /// Period of the awake timer that retries restoring both hubs with logging off.
        /// </summary>
        private const int AwakeTimeout = 30000; //Milliseconds

        #endregion

        #region Fields

        /// <summary>
        /// True while a restore of the updates hub is running; set under its lock and cleared when
        /// the restore ends, so calls arriving in between return at once.
        /// </summary>
        private bool _restoringUpdatesHub;

        /// <summary>
        /// Running connect or disconnect task of the updates hub, or null; a non-null, unfinished
        /// task makes later callers return without starting another.
        /// </summary>
        private Task _connectingUpdatesHubTask;
        private Task _disconnectingUpdatesHubTask;

        private bool _restoringCallFlowHub;

        private Task _connectingCallFlowHubTask;
        private Task _disconnectingCallFlowHubTask;

        private readonly IApplicationStateProvider _applicationStateProvider;

        private readonly ICallFlowService _callFlowService;
        private readonly IUpdatesService _updatesService;

        private readonly IChatSignalRService _chatSignalRService;

        private readonly IUserService _userService;
        private readonly IDialogStorage _dialogStorage;

        private readonly IProcessStorage _processStorage;

        private readonly IDictionaryService _dictionaryService;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly ICompanySettingsService _companySettingsService;
        private readonly IIncomingCallNotifier _incomingCallNotifier;

        /// <summary>
        /// System.Timers.Timer repeats by default, so this fires every 30 seconds from construction
        /// on.
        /// </summary>
        private readonly System.Timers.Timer _awakeTimer = new System.Timers.Timer(AwakeTimeout);

        #endregion

        #region Events

        /// <summary>
        /// The connected events are raised by the connect loops and, for the call flow hub, also by
        /// the WentOnline handler; the disconnected events come only from the Closed handlers.
        /// </summary>
        public event EventHandler UpdatesHubConnected;
        public event EventHandler UpdatesHubDisconnected;

        public event EventHandler CallFlowHubConnected;
        public event EventHandler CallFlowHubDisconnected;

        #endregion
        #region Properties

        /// <summary>
        /// True only after LoadInitialData finishes without an exception; cleared on sign-out, on
        /// updates hub close and whenever a connect attempt finds the hub not connected.
        /// </summary>
        public bool InitialDataLoaded { get; private set; }

        #endregion

        #region Constructors

        public ConnectionController(IApplicationStateProvider applicationStateProvider, ICallFlowService callFlowService, IUpdatesService updatesService, IChatSignalRService chatSignalRService, IUserService userService, IDialogStorage dialogStorage, IProcessStorage processStorage, IDictionaryService dictionaryService, IImageStoreInfoService imageStoreInfoService, ICompanySettingsService companySettingsService, IIncomingCallNotifier incomingCallNotifier)
        {
            _applicationStateProvider = applicationStateProvider;

            _callFlowService = callFlowService;
            _updatesService = updatesService;

            _chatSignalRService = chatSignalRService;

            _userService = userService;

            _dialogStorage = dialogStorage;

            _processStorage = processStorage;

            _dictionaryService = dictionaryService;
            _imageStoreInfoService = imageStoreInfoService;
            _companySettingsService = companySettingsService;
            _incomingCallNotifier = incomingCallNotifier;

            // Hub closures lead straight back to a restore attempt.
            _callFlowService.Closed += CallFlowServiceOnClosed;
            _updatesService.Closed += UpdatesServiceOnClosed;

            _updatesService.WentOnline += UpdatesServiceOnWentOnline;
            _updatesService.WentOffline += UpdatesServiceOnWentOffline;

            // The connectivity handler queues its work on the main thread rather than running it
            // on the event's thread.
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;

            _userService.UserSignIn += UserServiceOnUserSignIn;
            _userService.UserSignOut += UserServiceOnUserSignOut;

            _awakeTimer.Elapsed += AwakeTimerOnElapsed;
            // Started here, so restore attempts begin with construction; each one still returns
            // early until a user is authenticated.
            _awakeTimer.Start();
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// The call flow hub is restored for the client app always, but for the interpreter only
        /// while the updates service reports online (its availability); an interpreter reaching
        /// online later is handled by the WentOnline handler.
        /// </summary>
        public void RestoreConnection(bool ignoreApplicationState = false, bool log = true)
        {
            // Being async void, this call returns here at its first await, so the online check
            // below does not wait for the updates hub to finish connecting.
            RestoreUpdatesHubConnection(ignoreApplicationState, log);

            if (ApplicationSettings.ApplicationType == Common.Enums.ApplicationType.Client ||
                _updatesService.IsOnline)
            {
                RestoreCallFlowHubConnection(ignoreApplicationState, log);
            }
        }

        /// <summary>
        /// Callers cannot await this method; the guards return silently, and the restoring flag
        /// keeps overlapping calls from starting a second loop.
        /// </summary>
        public async void RestoreUpdatesHubConnection(bool ignoreApplicationState = false, bool log = true)
        {
            if (!_userService.IsAuthenticated)
            {
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            // A backgrounded app restores only when the caller passes ignoreApplicationState, as
            // the hub close handlers do during an incoming call on Android or iOS.
            if(!ignoreApplicationState && _applicationStateProvider.InBackground)
            {
                return;
            }

            if (log)
            {
                // Logs the restoring flag before it is checked, so a call that is about to be
                // dropped still shows up in the log.
                LogHelper.Call(nameof(ConnectionController), nameof(RestoreUpdatesHubConnection),
                    $"Restoring: {_restoringUpdatesHub} " +
                    $"InForeground: {!_applicationStateProvider.InBackground} " +
                    $"IgnoreApplicationState: {ignoreApplicationState}");
            }

            // The check and the set happen under one lock so two callers cannot both see false and
            // both go on.
            lock (_restoreUpdatesHubLock)
            {
                if (_restoringUpdatesHub)
                {
                    return;
                }

                _restoringUpdatesHub = true;
            }

            // A hub left connected by a failed initial data load is taken up again to load it.
            if (!_updatesService.IsConnected || !InitialDataLoaded)
            {
                await StartUpdatesHubConnect(ignoreApplicationState);
            }
            else if (log)
            {
                LogHelper.Call(nameof(ConnectionController), nameof(RestoreUpdatesHubConnection), "Updates Hub is already connected");
            }

            // Cleared only after the connect task ends, so triggers that arrive during a running
            // connect loop are dropped rather than queued.
            _restoringUpdatesHub = false;
        }

        /// <summary>
        /// Same guards and restoring flag as the updates hub restore, but it reconnects only on
        /// IsConnected, with no initial data to load.
        /// </summary>
        public async void RestoreCallFlowHubConnection(bool ignoreApplicationState = false, bool log = true)
        {
            if (!_userService.IsAuthenticated)
            {
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            if (!ignoreApplicationState && _applicationStateProvider.InBackground)
            {
                return;
            }

            if (log)
            {
                LogHelper.Call(nameof(ConnectionController), nameof(RestoreCallFlowHubConnection),
                    $"Restoring: {_restoringCallFlowHub} " +
                    $"InForeground: {!_applicationStateProvider.InBackground} " +
                    $"IgnoreApplicationState: {ignoreApplicationState}");
            }

            lock (_restoreCallFlowHubLock)
            {
                if (_restoringCallFlowHub)
                {
                    return;
                }

                _restoringCallFlowHub = true;
            }

            // A call flow hub that is already connected is left as it is and only logged.
            if (!_callFlowService.IsConnected)
            {
                await StartAppHubConnect(ignoreApplicationState);
            }
            else if (log)
            {
                LogHelper.Call(nameof(ConnectionController), nameof(RestoreCallFlowHubConnection), "Call Flow Hub is already connected");
            }

            _restoringCallFlowHub = false;
        }


        /// <summary>
        /// Disconnects both hubs at once; the returned task completes when both disconnect helpers
        /// have returned.
        /// </summary>
        public Task Disconnect()
        {
            LogHelper.Call(nameof(ConnectionController), nameof(Disconnect));

            return Task.WhenAll(DisconnectUpdatesHub(),
                DisconnectAppHub());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Asks the updates, call flow and chat services each for a new connection; the sign-in
        /// handler runs this before restoring.
        /// </summary>
        private void ResetConnections()
        {
            LogHelper.Call(nameof(ConnectionController), nameof(ResetConnections));

            _updatesService.CreateNewConnection();
            _callFlowService.CreateNewConnection();
            _chatSignalRService.CreateNewConnection();
        }

        /// <summary>
        /// Does nothing when the hub is already Disconnected. A second caller while a disconnect is
        /// running returns at once instead of waiting for it.
        /// </summary>
        private async Task DisconnectUpdatesHub()
        {
            if (_updatesService.HubConnectionState != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
            {
                lock (_connectionUpdatesHubLock)
                {
                    if (_disconnectingUpdatesHubTask != null && !_disconnectingUpdatesHubTask.IsCompleted)
                    {
                        return;
                    }

                    // Assigned under the same lock the connect path uses, so the in-progress check
                    // and the start happen as one step.
                    _disconnectingUpdatesHubTask = _updatesService.Disconnect();
                }

                if (_disconnectingUpdatesHubTask != null)
                {
                    await _disconnectingUpdatesHubTask;
                    // Cleared after the await so a later call can start a fresh disconnect.
                    _disconnectingUpdatesHubTask = null;
                }
            }
        }

        private async Task DisconnectAppHub()
        {
            if (_callFlowService.HubConnectionState != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
            {
                lock (_connectionCallFlowHubLock)
                {
                    if (_disconnectingCallFlowHubTask != null && !_disconnectingCallFlowHubTask.IsCompleted)
                    {
                        return;
                    }

                    _disconnectingCallFlowHubTask = _callFlowService.Disconnect();
                }

                if (_disconnectingCallFlowHubTask != null)
                {
                    await _disconnectingCallFlowHubTask;
                    _disconnectingCallFlowHubTask = null;
                }
            }
        }

        /// <summary>
        /// Starts ConnectUpdatesHub unless one is still running; a caller that finds a running loop
        /// returns at once and does not wait for it.
        /// </summary>
        private async Task StartUpdatesHubConnect(bool ignoreApplicationState)
        {
            LogHelper.Call(nameof(ConnectionController), nameof(StartUpdatesHubConnect));
            lock (_connectionUpdatesHubLock)
            {
                if (_connectingUpdatesHubTask != null && !_connectingUpdatesHubTask.IsCompleted)
                {
                    return;
                }

                // The async method runs synchronously up to its first await, so its logging and
                // first loop tests happen while the lock is held.
                _connectingUpdatesHubTask = ConnectUpdatesHub(ignoreApplicationState);
            }

            if (_connectingUpdatesHubTask != null)
            {
                await _connectingUpdatesHubTask;
                // Reset after completion so the next restore can start a new loop.
                _connectingUpdatesHubTask = null;
            }
        }

        /// <summary>
        /// Same single-loop start as for the updates hub, for ConnectCallFlowHub.
        /// </summary>
        private async Task StartAppHubConnect(bool ignoreApplicationState)
        {
            LogHelper.Call(nameof(ConnectionController), nameof(StartAppHubConnect));

            lock (_connectionCallFlowHubLock)
            {
                if (_connectingCallFlowHubTask != null && !_connectingCallFlowHubTask.IsCompleted)
                {
                    return;
                }

                _connectingCallFlowHubTask = ConnectCallFlowHub(ignoreApplicationState);
            }

            if (_connectingCallFlowHubTask != null)
            {
                await _connectingCallFlowHubTask;
                _connectingCallFlowHubTask = null;
            }
        }

        /// <summary>
        /// Each pass connects if the hub is Disconnected, then either loads initial data and raises
        /// UpdatesHubConnected, or marks the data unloaded and waits before the next pass.
        /// </summary>
        private async Task ConnectUpdatesHub(bool ignoreApplicationState)
        {
            LogHelper.Call(nameof(ConnectionController), nameof(ConnectUpdatesHub));

            try
            {
                // The loop stops as soon as the hub connects and its initial data is loaded, the
                // user signs out, the network is lost, the app goes to the background (unless
                // ignored) or 1024 attempts are used.
                // counter++ runs only after the first two tests pass, so counter is 1 on the first
                // attempt.
                for (var counter = 0; _userService.IsAuthenticated && (!_updatesService.IsConnected || !InitialDataLoaded) && (counter++ < ConnectionMaxCount) && (Connectivity.NetworkAccess == NetworkAccess.Internet) && (ignoreApplicationState || !_applicationStateProvider.InBackground); )
                {
                    // Connect is called only from Disconnected; a hub still Connecting or
                    // Reconnecting is left alone and the pass falls through to the wait.
                    if (_updatesService.HubConnectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
                    {
                        // Registers a blocking process under the hub's id; it is removed once the
                        // state is Disconnected or Connected.
                        _processStorage.TryToAddProcess(this, UpdatesHubConnectionProcessId, true);
                        await _updatesService.Connect();
                    }

                    if (_updatesService.IsConnected)
                    {
                        // Once this completes, InitialDataLoaded is true, so the loop test ends
                        // the loop after the event below fires.
                        await LoadInitialData();
                        UpdateUpdatesHubProcess();

                        UpdatesHubConnected?.Invoke(this, new EventArgs());
                    }
                    else
                    {
                        InitialDataLoaded = false;
                        UpdateUpdatesHubProcess();

                        // Linear backoff from the attempt number: attempt 1 waits 128 ms, attempt
                        // 10 waits 1280 ms, attempt 157 would wait 20096 ms and is capped to
                        // 20000, as is every later one.
                        var delay = ConnectionDelayTimeout * counter;
                        delay = delay > ConnectionMaxTimeout ? ConnectionMaxTimeout : delay;

                        await Task.Delay(delay);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, from connecting or loading data, is logged and ends the loop; the
                // next restore trigger starts a new one.
                LogHelper.Error(e);
            }
            finally
            {
                // Runs on every exit, so the blocking process is dropped whenever the hub has
                // settled, even after an exception.
                UpdateUpdatesHubProcess();
            }
        }

        /// <summary>
        /// Same retry loop as for the updates hub, ending as soon as the call flow hub reports
        /// connected; it loads no data.
        /// </summary>
        private async Task ConnectCallFlowHub(bool ignoreApplicationState)
        {
            LogHelper.Call(nameof(ConnectionController), nameof(ConnectCallFlowHub));

            try
            {
                // Ends on the same conditions as the updates loop, except that only IsConnected is
                // checked.
                for (var counter = 0; _userService.IsAuthenticated && !_callFlowService.IsConnected && (counter++ < ConnectionMaxCount) && (Connectivity.NetworkAccess == NetworkAccess.Internet) && (ignoreApplicationState || !_applicationStateProvider.InBackground); )
                {
                    if (_callFlowService.HubConnectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
                    {
                        _processStorage.TryToAddProcess(this, CallFlowHubConnectionProcessId, true);
                        await _callFlowService.Connect();
                    }

                    if (_callFlowService.IsConnected)
                    {
                        UpdateCallFlowHubProcess();

                        // Raised once per loop, on the pass that finds the hub connected, since
                        // the loop test then fails.
                        CallFlowHubConnected?.Invoke(this, new EventArgs());
                    }
                    else
                    {
                        UpdateCallFlowHubProcess();

                        var delay = ConnectionDelayTimeout * counter;
                        delay = delay > ConnectionMaxTimeout ? ConnectionMaxTimeout : delay;

                        await Task.Delay(delay);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
            finally
            {
                UpdateCallFlowHubProcess();
            }
        }

        /// <summary>
        /// Runs on the main thread from the connectivity handler and acts on three states: signed
        /// in and online, signed in and offline, or signed out.
        /// </summary>
        private void ProcessConnectionChanged()
        {
            if (_userService.IsAuthenticated)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Dialogs are looked up by fixed ids; when back online only their connection
                    // messages are removed, other messages stay.
                    if (_dialogStorage.Find("ValidationErrorDialogId") is ValidationErrorDialogModel validationErrorDialog)
                    {
                        validationErrorDialog.RemoveConnectionMessages();
                    }

                    if (_dialogStorage.Find("ActionFailedDialogModelId") is ActionFailedDialogModel actionFailedDialog)
                    {
                        actionFailedDialog.RemoveConnectionMessages();
                    }

                    // Restores both hubs before the connection problem dialog is closed.
                    RestoreConnection();

                    _dialogStorage.Find("ConnectionProblemDialogId")?.Close();
                }
                else
                {
                    // The disconnect task is not awaited; the connection problem dialog is shown
                    // straight away.
                    Disconnect();

                    ConnectionProblemDialogModel.GetOrCreate().Show(null);
                }
            }
            else
            {
                // A signed-out user gets no connection problem dialog, so any open one is closed.
                _dialogStorage.Find("ConnectionProblemDialogId")?.Close();
            }
        }

        /// <summary>
        /// Removes the connecting process only in a settled state; while the hub is Connecting or
        /// Reconnecting the blocking process stays registered.
        /// </summary>
        private void UpdateUpdatesHubProcess()
        {
            var state = _updatesService.HubConnectionState;
            if (state == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected ||
                state == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                _processStorage.Remove(UpdatesHubConnectionProcessId);
            }
        }
        
        /// <summary>
        /// Call flow counterpart of the updates hub process cleanup.
        /// </summary>
        private void UpdateCallFlowHubProcess()
        {
            var state = _callFlowService.HubConnectionState;
            if (state == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected ||
                state == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                _processStorage.Remove(CallFlowHubConnectionProcessId);
            }
        }

        /// <summary>
        /// Dictionaries wait for the profile update, whatever its result, but run alongside the
        /// company and image updates.
        /// </summary>
        private async Task LoadInitialData()
        {
            await Task.WhenAll(
                _companySettingsService.Update(),
                _imageStoreInfoService.UpdateImageStoreInfo(),
                _userService.UpdateProfile().ContinueWith(_ =>
                {
                    return _dictionaryService.Update();
                })
            );

            // Not reached if an update throws; the connect loop then logs the error and stops, and
            // a later restore loads the data again.
            InitialDataLoaded = true;
        }

        #endregion

        #region Handlers

        /// <summary>
        /// New connection objects are requested first, then the restore is queued on the main
        /// thread.
        /// </summary>
        private void UserServiceOnUserSignIn(object sender, InitialDataResponseModel model)
        {
            ResetConnections();

            MainThread.BeginInvokeOnMainThread(() =>
            {
                RestoreConnection();
            });
        }

        /// <summary>
        /// Clearing the flag makes the next updates hub connect load the initial data again.
        /// </summary>
        private void UserServiceOnUserSignOut(object sender, EventArgs e)
        {
            Disconnect();

            InitialDataLoaded = false;
        }

        private void UpdatesServiceOnWentOffline(object sender, EventArgs e)
        {
            if (ApplicationSettings.ApplicationType == Common.Enums.ApplicationType.Interpreter)
            {
                // The interpreter's call flow hub follows the updates service online state.
                _ = DisconnectAppHub();
            }
        }

        private void UpdatesServiceOnWentOnline(object sender, EventArgs e)
        {
            if (ApplicationSettings.ApplicationType == Common.Enums.ApplicationType.Interpreter)
            {
                // A hub that SwitchEnabled has already connected gets no connect loop, so it is
                // announced here.
                if (_callFlowService.IsConnected)
                    CallFlowHubConnected?.Invoke(this, new EventArgs());
                // Ignores the application state so an interpreter in the background still gets its
                // call flow hub back.
                RestoreCallFlowHubConnection(true);
            }
        }

        /// <summary>
        /// Clears the loaded flag so the restore reconnects and reloads data. On Android and iOS a
        /// pending incoming call makes the restore ignore the background state, so the hubs
        /// reconnect even in the background; otherwise a backgrounded app waits.
        /// </summary>
        private void UpdatesServiceOnClosed(object sender, EventArgs e)
        {
            InitialDataLoaded = false;

            UpdateUpdatesHubProcess();
            UpdatesHubDisconnected?.Invoke(this, new EventArgs());

            if (Common.ApplicationSettings.DeviceType == Common.Enums.DeviceType.Android || Common.ApplicationSettings.DeviceType == Common.Enums.DeviceType.IOS)
            {
                RestoreConnection(_incomingCallNotifier.HasIncomingCall);
            }
            else
            {
                RestoreConnection();
            }
        }

        /// <summary>
        /// Same as the updates hub close handler without the data flag; RestoreConnection covers
        /// both hubs, and the updates hub restore only logs if that hub is connected with data
        /// loaded.
        /// </summary>
        private void CallFlowServiceOnClosed(object sender, EventArgs e)
        {
            UpdateCallFlowHubProcess();
            CallFlowHubDisconnected?.Invoke(this, new EventArgs());

            if (Common.ApplicationSettings.DeviceType == Common.Enums.DeviceType.Android || Common.ApplicationSettings.DeviceType == Common.Enums.DeviceType.IOS)
            {
                RestoreConnection(_incomingCallNotifier.HasIncomingCall);
            }
            else
            {
                RestoreConnection();
            }
        }

        private void ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            LogHelper.Call(nameof(ConnectionController), nameof(ConnectivityOnConnectivityChanged), $"IsConnected: {e.NetworkAccess == NetworkAccess.Internet}");

            MainThread.BeginInvokeOnMainThread(() =>
            {
                ProcessConnectionChanged();
            });
        }

        /// <summary>
        /// Timer callbacks run on a pool thread, so the restore is queued on the main thread; it
        /// respects the background state and logs nothing.
        /// </summary>
        private void AwakeTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                RestoreConnection(false, false);
            });
        }
        #endregion
    }
}
