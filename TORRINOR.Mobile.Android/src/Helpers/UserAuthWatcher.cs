/*
 * Keeps SettingsManager.UserSignedIn in step with the user service: it is set from IsAuthenticated
 * at construction, then updated by the sign-in and sign-out events until Destroy unsubscribes.
 */
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using System;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class UserAuthWatcher
    {
        private IUserService _userService;

        public UserAuthWatcher(IUserService userService)
        {
            _userService = userService;
            _userService.UserSignIn += OnUserSignIn;
            _userService.UserSignOut += OnUserSignOut;
            // Set after subscribing, so the stored flag starts from the current state rather than
            // waiting for the next event.
            SettingsManager.UserSignedIn = _userService.IsAuthenticated;
        }

        private void OnUserSignOut(object sender, EventArgs e)
        {
            SettingsManager.UserSignedIn = false;
        }

        private void OnUserSignIn(object sender, Domain.Api.Models.Account.InitialDataResponseModel e)
        {
            SettingsManager.UserSignedIn = true;
        }

        public void Destroy()
        {
            _userService.UserSignIn -= OnUserSignIn;
            _userService.UserSignOut -= OnUserSignOut;
            // After Destroy the instance cannot be used again; another Destroy call would fail on
            // the null service.
            _userService = null;
        }
    }
}
