/*
 * Client for the updates hub that turns server pushes into app events and calls the hub to change
 * online status. Handlers registered in InitHubHandlers run each push on the main thread, update
 * user or membership state where needed, and then raise the matching event. Connect extends the
 * base start by joining the account group. That join, GoOnline and GoOffline each drop the
 * connection on failure unless a connect or reconnect is under way. IsOnline is set by the
 * server's goOnline and goOffline pushes, not by the GoOnline and GoOffline calls.
 */
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Base;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services.SignalR
{
    public class UpdatesService : SignalRServiceBase, IUpdatesService
    {
        private readonly IMembershipService _membershipService;

        public bool IsOnline { get; set; }

        protected override string Tag => "UpdatesService";
        protected override string HubName => "updatesHub";

        public event EventHandler<ProfileModel> ProfileUpdated;

        public event EventHandler ScheduledCallQuantityChanged;

        public event EventHandler NextScheduledCallChanged;

        public event EventHandler WentOnline;

        public event EventHandler WentOffline;

        public event EventHandler<CallRateModel> CallRated;

        public event EventHandler<NoteModel> NewNoteCreated;

        public event EventHandler LanguagePolicyUpdated;

        /// <summary>
        /// The base constructor builds the connection and registers the handlers before
        /// _membershipService is assigned; the handlers read it only when a push arrives.
        /// </summary>
        public UpdatesService(IAppInfoService appInfoService, IUserService userService, IMembershipService membershipService ) : base( appInfoService, userService )
        {
            _membershipService = membershipService;
        }

        protected override void InitHubHandlers()
        {
            // Calling the base keeps the forceStop handler registered on every rebuilt connection.
            base.InitHubHandlers();

            // areYouAlive is registered with an empty handler, so the push is accepted and has no
            // local effect.
            HubConnection.On( "areYouAlive", AreYouAliveHandler );

            // The payload is deserialized into ProfileModel by the Newtonsoft JSON protocol set in
            // the base builder.
            HubConnection.On<ProfileModel>( "updateProfile", x => UpdateProfileHandler( x ) );

            HubConnection.On<ClientDataTypeEnum>( "updateData", x => UpdateDataHandler( x ) );

            HubConnection.On( "goOnline", GoOnlineHandler );

            // The bool says whether the client stays connected; GoOfflineHandler turns it into
            // IsOnline.
            HubConnection.On<bool>( "goOffline", keepConnected => GoOfflineHandler( keepConnected ) );

            HubConnection.On<CallRateModel>( "callRated", rateModel => CallRatedHandler( rateModel ) );

            HubConnection.On( "signOut", SignOutHandler );

            HubConnection.On<NoteModel>( "newNoteCreated", noteModel => NewNoteCreatedHandler( noteModel ) );

            // Changed, deleted and created policies all reach one handler, which raises a single
            // event without the payload.
            HubConnection.On<LanguagePolicyUpdateModel>( "policyChanged", policyModel => LanguagePolicyUpdatedHandler( policyModel ) );
            HubConnection.On<LanguagePolicyUpdateModel>( "policyDeleted", policyModel => LanguagePolicyUpdatedHandler( policyModel ) );
            HubConnection.On<LanguagePolicyUpdateModel>( "policyCreated", policyModel => LanguagePolicyUpdatedHandler( policyModel ) );
        }

        public override async Task Connect()
        {
            await base.Connect();

            // IsConnected is false when the base start failed, since base Connect logs and
            // swallows its errors, and then no group join is tried.
            if( IsConnected )
            {
                try
                {
                    // Group membership is requested only after a successful start; if it fails or
                    // is refused the connection is dropped rather than left connected but deaf to
                    // account updates.
                    var result = await HubConnection.InvokeAsync<HubResponse>( "JoinAccountGroup", ConnectionCancellationToken );

                    // A null result would throw here and be handled by the catch below like any
                    // other failure.
                    if( !result.Success )
                    {
                        await DisconnectIfNotConnecting();
                    }
                }
                catch( Exception e )
                {
                    LogHelper.Error( e );

                    DisconnectIfNotConnecting();
                }
            }
        }

        public async Task GoOnline()
        {
            LogHelper.Call( Tag, nameof( GoOnline ) );

            try
            {
                // This call changes no local state; IsOnline changes only when a goOnline or
                // goOffline push arrives.
                await HubConnection.InvokeAsync( "GoOnline", ConnectionCancellationToken );
            }
            catch( Exception e )
            {
                LogHelper.Error( e );

                DisconnectIfNotConnecting();
            }
        }

        public async Task GoOffline()
        {
            LogHelper.Call( Tag, nameof( GoOffline ) );

            try
            {
                await HubConnection.InvokeAsync( "GoOffline", ConnectionCancellationToken );
            }
            catch( Exception e )
            {
                LogHelper.Error( e );

                DisconnectIfNotConnecting();
            }
        }

        private void AreYouAliveHandler()
        {
            //just a ping for user online status
        }

        private void UpdateProfileHandler( ProfileModel model )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( UpdateProfileHandler ) );

                // The profile is saved before the memberships are set and before ProfileUpdated is
                // raised, so subscribers see the stored user and memberships.
                UserService.SaveUser( model );
                _membershipService.SetMemberships( model.Memberships );

                ProfileUpdated?.Invoke( this, model );
            } );
        }

        private void UpdateDataHandler( ClientDataTypeEnum model )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( UpdateDataHandler ) );

                // Only scheduled-call changes raise events. Permissions, CallCenterNumbers,
                // FeatureAccessSettings and any unlisted value are logged and otherwise ignored.
                switch( model )
                {
                    case ClientDataTypeEnum.ScheduledCallQuantity:
                        ScheduledCallQuantityChanged?.Invoke( this, EventArgs.Empty );
                        break;

                    case ClientDataTypeEnum.ScheduledCallParticipation:
                    case ClientDataTypeEnum.CanJoinToScheduledCall:
                        NextScheduledCallChanged?.Invoke( this, EventArgs.Empty );
                        break;

                    case ClientDataTypeEnum.Permissions:
                    case ClientDataTypeEnum.CallCenterNumbers:
                    case ClientDataTypeEnum.FeatureAccessSettings:
                        break;
                }
            } );
        }

        private void GoOnlineHandler()
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( GoOnlineHandler ) );

                IsOnline = true;

                // ForceOnline is set only for an authenticated user, while IsOnline and WentOnline
                // change regardless.
                if( UserService.IsAuthenticated )
                {
                    UserService.CurrentUser.ForceOnline = true;
                }

                WentOnline?.Invoke( this, EventArgs.Empty );
            } );
        }

        private void GoOfflineHandler( bool keepConnected )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( GoOfflineHandler ) );

                // When keepConnected is true, IsOnline stays true and WentOffline is not raised;
                // when it is false, IsOnline becomes false and WentOffline is raised. ForceOnline
                // is cleared either way.
                IsOnline = keepConnected;

                if( UserService.IsAuthenticated )
                {
                    UserService.CurrentUser.ForceOnline = false;
                }

                if( !IsOnline )
                {
                    WentOffline?.Invoke( this, EventArgs.Empty );
                }
            } );
        }

        private void CallRatedHandler( CallRateModel model )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( CallRatedHandler ) );

                CallRated?.Invoke( this, model );
            } );
        }

        private void SignOutHandler()
        {
            // SignOut runs on the main thread, the same sign-out the base class performs after a
            // 401 during Connect.
            MainThread.BeginInvokeOnMainThread( async () =>
            {
                LogHelper.Call( Tag, nameof( SignOutHandler ) );

                await UserService.SignOut();
            } );
        }

        private void NewNoteCreatedHandler( NoteModel model )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( NewNoteCreatedHandler ) );

                NewNoteCreated?.Invoke( this, model );
            } );
        }

        private void LanguagePolicyUpdatedHandler( LanguagePolicyUpdateModel model )
        {
            MainThread.BeginInvokeOnMainThread( () =>
            {
                LogHelper.Call( Tag, nameof( LanguagePolicyUpdatedHandler ) );

                // The policy model is not read, and subscribers receive only EventArgs.Empty.
                LanguagePolicyUpdated?.Invoke( this, EventArgs.Empty );
            } );
        }
    }
}
