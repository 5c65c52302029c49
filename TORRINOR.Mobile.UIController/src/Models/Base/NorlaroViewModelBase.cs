/*
 * Base for view models that use dialogs, process tracking, the user service and network state. It
 * turns platform connectivity changes and auth sign-in and sign-out into its own events, always
 * raised through the main thread. All three subscriptions are made in the constructor and removed
 * in Destroy. The process helpers pass this instance as owner to the process storage, and Destroy
 * asks the storage to remove entries by that same owner.
 */
using System;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Base
{
    public abstract class NorlaroViewModelBase : ViewModelBase
    {
        private readonly IUserServiceAuthController _userServiceAuthController;

        /// <summary>
        /// Read from the platform on every access; true only for full internet access, so
        /// local-only or constrained access counts as not connected.
        /// </summary>
        public bool IsNetworkConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public event EventHandler NetworkConnectivityChanged;
        private IDialogStorage _dialogs;
        private IProcessStorage _processStorage;
        private IUserService _userService;

        /// <summary>
        /// Raises on the calling thread; callers off the UI thread should go through
        /// OnNetworkConnectivityChanged, which posts to the main thread.
        /// </summary>
        protected void OnNetworkConnectivityChangedInvocator()
        {
            NetworkConnectivityChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler UserSignedOut;

        private void OnUserSignedOut()
        {
            UserSignedOut?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler UserSignedIn;

        private void OnUserSignedIn()
        {
            UserSignedIn?.Invoke(this, EventArgs.Empty);
        }

        public IDialogStorage Dialogs => _dialogs;

        public IProcessStorage ProcessStorage => _processStorage;
        public IUserService UserService => _userService;

        protected NorlaroViewModelBase(IValidationContainer validationContainer, IDialogStorage dialogs, IUserService userService, 
            IProcessStorage processStorage, IUserServiceAuthController userServiceAuthController) : base(validationContainer)
        {
            _userServiceAuthController = userServiceAuthController;
            _userService = userService;
            _dialogs = dialogs;
            _processStorage = processStorage;

            // Connectivity.ConnectivityChanged is static, so this subscription keeps the instance
            // reachable until Destroy removes it.
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;

            _userServiceAuthController.UserSignIn += UserServiceAuthControllerOnUserSignIn;
            _userServiceAuthController.UserSignOut += UserServiceAuthControllerOnUserSignOut;
        }

        public override void Destroy()
        {
            // The helpers below register processes with this instance as owner, so removal is
            // keyed by the same reference.
            ProcessStorage.RemoveAll(this);

            _userServiceAuthController.UserSignIn -= UserServiceAuthControllerOnUserSignIn;
            _userServiceAuthController.UserSignOut -= UserServiceAuthControllerOnUserSignOut;

            Connectivity.ConnectivityChanged -= ConnectivityOnConnectivityChanged;

            base.Destroy();
        }

        // ReSharper disable once InvalidXmlDocComment
        /// Helpers
        protected async Task StartProcessIfNeeded(string id, bool blockUI, Func<Task> work)
        {
            // blockUI is passed through unchanged; the two helpers below fix it to true or false.
            await ProcessStorage.StartProcessIfNeeded(this, id, blockUI, work);
        }

        protected async Task StartUIBlockingProcessIfNeeded(string id, Func<Task> work)
        {
            await ProcessStorage.StartProcessIfNeeded(this, id, true, work);
        }

        protected async Task StartUIFreeProcessIfNeeded(string id, Func<Task> work)
        {
            await ProcessStorage.StartProcessIfNeeded(this, id, false, work);
        }

        /// <summary>
        /// Drops the platform-specific argument type and forwards to the overridable handler.
        /// </summary>
        private void ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            OnNetworkConnectivityChanged(sender, e);
        }

        protected virtual void UserServiceAuthControllerOnUserSignIn(object sender, EventArgs e)
        {
            // Posts the raise to the main thread, so UserSignedIn may fire after this handler has
            // returned.
            MainThread.BeginInvokeOnMainThread(OnUserSignedIn);
        }

        protected virtual void UserServiceAuthControllerOnUserSignOut(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(OnUserSignedOut);
        }

        /// <summary>
        /// An override that skips base stops NetworkConnectivityChanged from being raised.
        /// </summary>
        protected virtual void OnNetworkConnectivityChanged(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(OnNetworkConnectivityChangedInvocator);
        }
    }
}
