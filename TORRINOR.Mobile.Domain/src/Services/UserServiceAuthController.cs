/*
 * Passes UserService's sign-in, sign-out and profile events on to the app's other services, then
 * raises its own events with no data. On sign-in it loads dictionaries, quick-dial settings and
 * memberships from the initial data before raising UserSignIn. That way, handlers of this class's
 * event find them already set. On sign-out it clears those services and company settings before
 * raising UserSignOut, and profile updates refresh memberships only.
 */
using System;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class UserServiceAuthController : IUserServiceAuthController
    {
        private readonly IUserService _userService;
        private readonly IDictionaryService _dictionaryService;
        private readonly IQuickDialService _quickDialService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IMembershipService _membershipService;
        private readonly ICompanySettingsService _companySettingsService;
        private readonly IAnalyticsService _analyticsService;

        public event EventHandler UserSignIn;
        public event EventHandler UserSignOut;

        public UserServiceAuthController(
            IUserService userService,
            IDictionaryService dictionaryService,
            IQuickDialService quickDialService,
            IPushNotificationService pushNotificationService,
            IMembershipService membershipService,
            ICompanySettingsService companySettingsService,
	        IAnalyticsService analyticsService)
        {
            _userService = userService;
            _dictionaryService = dictionaryService;
            _quickDialService = quickDialService;
            _pushNotificationService = pushNotificationService;
            _membershipService = membershipService;
            _companySettingsService = companySettingsService;
            _analyticsService = analyticsService;

            _userService.UserSignIn += UserServiceOnUserSignIn;
            _userService.UserSignOut += UserServiceOnUserSignOut;
            // All three handlers are attached in the constructor, so this controller must exist
            // before the first sign-in for the data to be passed on.
            _userService.ProfileUpdated += UserServiceOnProfileUpdated;
        }

        private void UserServiceOnUserSignIn(object sender, InitialDataResponseModel e)
        {
            _analyticsService.UpdateUser(e.Profile?.Email);

            // When dictionaries or quick-dial settings are missing from the payload, those
            // services keep what they hold; after a sign-out that means their cleared state.
            if (e.Dictionaries != null)
            {
                _dictionaryService.SetLanguages(e.Dictionaries.Languages);
                _dictionaryService.SetServiceTypes(e.Dictionaries.ServiceTypes);
            }

            if (e.QuickDialSettings != null)
                _quickDialService.SetSettings(e.QuickDialSettings);

            _pushNotificationService.UpdateServerPlayerIdIfNeeded();
            // Memberships are set even when the profile or its list is null, so the membership
            // service receives null rather than keeping old data.
            _membershipService.SetMemberships(e.Profile?.Memberships);

            UserSignIn?.Invoke(this, EventArgs.Empty);
        }
        
        private void UserServiceOnUserSignOut(object sender, EventArgs e)
        {
            _analyticsService.ClearUser();
            _dictionaryService.Clear();
            _quickDialService.Clear();
            _membershipService.Clear();
            // Company settings are cleared here but are never set by this controller on sign-in.
            _companySettingsService.Clear();
            UserSignOut?.Invoke(this, EventArgs.Empty);
        }

        private void UserServiceOnProfileUpdated(object sender, ProfileModel e)
        {
            // Called after each SaveUser, so server-side membership changes reach the membership
            // service without a new sign-in.
            _membershipService.SetMemberships(e?.Memberships);
        }
    }
}
