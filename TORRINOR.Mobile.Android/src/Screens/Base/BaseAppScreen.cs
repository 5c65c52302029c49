/*
 * Adds view model activation and sign-in enforcement on top of BaseActivity. Each OnStart
 * subscribes to the model's connectivity and sign-out events, activates the model, and then
 * redirects to sign-in if the user service reports no authentication. OnStop unsubscribes and
 * deactivates before the base stop, so these events reach only a started screen.
 */
using System;
using Android.Content;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Models.Base;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    public abstract class BaseAppScreen<TViewModel> : BaseActivity<TViewModel> where TViewModel : NorlaroViewModelBase
    {
        private IUserService _userService;

        /// <summary>
        /// Resolved on first use and then cached in _userService.
        /// </summary>
        protected IUserService UserAuthService => _userService ??
                                                  (_userService = IoCHelper.Resolve<IUserService>());

        protected override void OnStart()
        {
            base.OnStart();

            // The base class set ViewModel in OnCreate or OnRestart, and a null model is tolerated
            // here.
            if (ViewModel != null)
            {
                ViewModel.NetworkConnectivityChanged += OnNetworkConnectivityChanged;
                ViewModel.UserSignedOut += OnUserSignedOut;
                ViewModel.Activate();
            }

            // Runs on every start, so a screen that is returned to after signing out redirects
            // too.
            ShowSignInScreenIfNeeded();
        }

        protected override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.NetworkConnectivityChanged -= OnNetworkConnectivityChanged;
                ViewModel.UserSignedOut -= OnUserSignedOut;
                ViewModel.Deactivate();
            }

            base.OnStop();
        }

        protected void ShowSignInScreenIfNeeded()
        {
            if(!UserAuthService.IsAuthenticated)
            {
                ShowSignInScreen();
            }
        }

        protected void ShowSignInScreen()
        {
            // intent to sign in screen
            if (ScreenManager.IsMainScreen(this))
            {
                // On the main screen, SignInScreen is started with ClearTask and NewTask,
                // replacing the whole task so Back cannot return to screens behind it.
                var intent = new Intent(this, typeof(SignInScreen));
                intent.AddFlags( ActivityFlags.ClearTask | ActivityFlags.NewTask );
                StartActivity( intent );
            }
            else
            {
                // Any other screen just closes through CloseScreen, which opens the main screen
                // when this screen was the task root.
                CloseScreen(2130771968, 2130771976);
            }
        }

        protected virtual void OnNetworkConnectivityChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnUserSignedIn(object sender, EventArgs e)
        {
        }
        
        protected virtual void OnUserSignedOut(object sender, EventArgs e)
        {
            // On sign-out the authentication check runs again, rather than the sign-in screen
            // being shown unconditionally.
            ShowSignInScreenIfNeeded();
        }

    }
}
