/*
 * Base for SignalR hub clients. It builds a connection to the app's base URL plus the subclass hub
 * name, authenticates with the current user's token, and manages the connection's lifecycle.
 * Connect starts the hub and a 15-second ping timer, while Disconnect cancels the shared token,
 * stops the timer and stops the hub. A lock-guarded cancellation source is created on start or
 * reconnect and cancelled on disconnect, reconnecting or close, and subclasses use it through
 * ConnectionCancellationToken. On close, a fresh connection is built on the main thread and Closed
 * is raised; subclasses register their handlers by overriding InitHubHandlers.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Base
{
    public abstract class SignalRServiceBase : ISignalRService
    {
        private CancellationTokenSource _connectionCancellationTokenSource;

        protected abstract string Tag { get; }
        protected abstract string HubName { get; }

        public bool IsConnected => HubConnection.State == HubConnectionState.Connected;
        public HubConnectionState HubConnectionState => HubConnection.State;
        /// <summary>
        /// Falls back to the default, non-cancellable token when no source exists, for example
        /// before Connect or after a cancel.
        /// </summary>
        protected CancellationToken ConnectionCancellationToken => _connectionCancellationTokenSource?.Token ?? default;

        protected IAppInfoService AppInfoService { get; }
        protected IUserService UserService { get; }

        protected HubConnection HubConnection { get; private set;  }

        public event EventHandler Closed;

        /// <summary>
        /// Fires every 15000 ms while running. It is started after a successful start or reconnect
        /// and stopped on disconnect, on reconnecting, on close, or when it finds the hub not
        /// connected.
        /// </summary>
        private readonly System.Timers.Timer _pingTimer = new System.Timers.Timer( 15000 );
        private readonly object _cancellationTokenLock = new object();

        /// <summary>
        /// This constructor calls CreateNewConnection, which calls the virtual InitHubHandlers, so
        /// a subclass override runs before the subclass constructor body and must not rely on
        /// fields that body sets.
        /// </summary>
        protected SignalRServiceBase( IAppInfoService appInfoService, IUserService userService )
        {
            AppInfoService = appInfoService;
            UserService = userService;
            _pingTimer.Elapsed += PingTimerOnElapsed;

            CreateNewConnection();
        }

        public void CreateNewConnection()
        {
            LogHelper.Call( Tag, nameof( CreateNewConnection ) );

            // The old connection's handlers are detached before disposal so its events no longer
            // reach this instance.
            if( HubConnection != null )
            {
                HubConnection.Closed -= HubConnectionOnClosed;
                HubConnection.Reconnected -= HubConnectionOnReconnected;
                HubConnection.Reconnecting -= HubConnectionOnReconnecting;
                CancelCurrentCancellationToken();
                HubConnection.DisposeAsync();
            }

            HubConnection = new HubConnectionBuilder()
                .WithUrl( AppInfoService.Instance.BaseUrl + HubName, options =>
                {
                    // The provider reads the user's token each time the connection asks for one,
                    // not once when the connection is built.
                    options.AccessTokenProvider = () => Task.FromResult( UserService.CurrentUser.AuthorizationToken );
                } )
                .AddNewtonsoftJsonProtocol()
                .Build();

            HubConnection.Closed += HubConnectionOnClosed;
            HubConnection.Reconnected += HubConnectionOnReconnected;
            HubConnection.Reconnecting += HubConnectionOnReconnecting;

            // Handlers belong to a single connection, so each rebuilt connection gets them again
            // through this call.
            InitHubHandlers();
        }

        public virtual async Task Connect()
        {
            LogHelper.Call( Tag, nameof( Connect ) );

            try
            {
                // Each attempt gets a fresh source, whose token is used both by the start and by
                // later invocations.
                CreateNewCancellationToken();

                await HubConnection.StartAsync( _connectionCancellationTokenSource.Token );
                _pingTimer.Start();
            }
            catch( Exception e )
            {
                LogHelper.Error( e );

                // Only an HTTP failure whose message contains "401 (Unauthorized)" signs the user
                // out. Any other error is logged and swallowed, leaving the hub unstarted and the
                // ping timer off.
                if( e is HttpRequestException httpRequestException && httpRequestException.Message.Contains( "401 (Unauthorized)" ) )
                {
                    await UserService.SignOut();
                }
            }
        }

        public virtual Task Disconnect()
        {
            LogHelper.Call( Tag, nameof( Disconnect ) );

            // Cancelling first aborts any in-flight start or ping that uses the shared token
            // before the hub is stopped.
            CancelCurrentCancellationToken();

            _pingTimer.Stop();

            return HubConnection.StopAsync();
        }

        protected async Task DisconnectIfNotConnecting()
        {
            // Disconnects only when no connect or reconnect is under way, so a failed call does
            // not cut short an attempt in progress.
            if( HubConnectionState != HubConnectionState.Reconnecting && HubConnectionState != HubConnectionState.Connecting )
            {
                await Disconnect();
            }
        }

        protected virtual void InitHubHandlers()
        {
            // A server forceStop push takes the same path as a local Disconnect.
            HubConnection.On( "forceStop", ForceStopHandler );
        }

        private void ForceStopHandler()
        {
            LogHelper.Call( Tag, nameof( ForceStopHandler ) );

            Disconnect();
        }

        private void CancelCurrentCancellationToken()
        {
            lock( _cancellationTokenLock )
            {
                // Clearing the field after cancelling makes a second call do nothing and makes
                // ConnectionCancellationToken return the default token.
                if( _connectionCancellationTokenSource != null )
                {
                    _connectionCancellationTokenSource.Cancel();
                    _connectionCancellationTokenSource = null;
                }
            }
        }

        private void CreateNewCancellationToken()
        {
            lock( _cancellationTokenLock )
            {
                _connectionCancellationTokenSource = new CancellationTokenSource();
            }
        }

        private async void PingTimerOnElapsed( object sender, System.Timers.ElapsedEventArgs e )
        {
            // The timer stops itself once the hub is no longer connected; Connect or Reconnected
            // starts it again.
            if( HubConnection.State != HubConnectionState.Connected )
            {
                _pingTimer.Stop();
                return;
            }

            try
            {
                // Any failure of the Ping call, including cancellation, leads to a disconnect
                // unless a connect or reconnect is under way.
                await HubConnection.InvokeAsync<string>( "Ping", ConnectionCancellationToken );
            }
            catch
            {
                DisconnectIfNotConnecting();
            }
        }

        private Task HubConnectionOnClosed( Exception arg )
        {
            // The token is cancelled at once on the calling thread, so pending calls stop before
            // the main-thread work below runs.
            CancelCurrentCancellationToken();

            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( HubConnectionOnClosed ) );

                if( arg != null )
                {
                    LogHelper.Error( arg );
                }

                // Connection closed here
                _pingTimer.Stop();

                // The closed connection is replaced so that a later Connect gets an unstarted hub
                // with its handlers and events attached, and Closed is raised only after that.
                CreateNewConnection();

                Closed?.Invoke( this, EventArgs.Empty );
            } );

            return Task.CompletedTask;
        }

        private Task HubConnectionOnReconnecting( Exception arg )
        {
            LogHelper.Call( Tag, nameof( HubConnectionOnReconnecting ) );

            _pingTimer.Stop();
            // Stops pings and cancels the shared token while the client reconnects;
            // HubConnectionOnReconnected restores both.
            CancelCurrentCancellationToken();

            if( arg != null )
            {
                LogHelper.Error( arg );
            }

            return Task.CompletedTask;
        }

        private Task HubConnectionOnReconnected( string arg )
        {
            LogHelper.Call( Tag, nameof( HubConnectionOnReconnected ) );

            CreateNewCancellationToken();
            _pingTimer.Start();

            return Task.CompletedTask;
        }
    }
}
