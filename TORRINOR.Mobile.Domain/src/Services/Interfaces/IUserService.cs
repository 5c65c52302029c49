/*
 * Contract for the signed-in user: sign-in by password or through Google and Microsoft endpoints,
 * sign-out, profile load and save, and user preferences. SignIn returns a list of SignInAttempt
 * values, and ProcessSignIn takes a single SignInAttempt. Events announce sign-in with the initial
 * data, sign-out, and profile updates.
 */
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IUserService
    {
        User CurrentUser { get; }

        bool IsAuthenticated { get; }
        
        bool IsAuthenticating { get; }

        bool CheckIfUserIsEnabled();

        event EventHandler<InitialDataResponseModel> UserSignIn;

        event EventHandler UserSignOut;

        event EventHandler<ProfileModel> ProfileUpdated;

        Task<IList<SignInAttempt>> SignIn(string email, string password);

        Task ProcessSignIn(SignInAttempt attempt);

        Task SignOut();

        Task UpdateProfile();

        Task<User> GetProfile();

        void SaveUser(ProfileModel profileModel);

        /// <summary>
        /// Client and interpreter profiles are saved by separate methods with different fields; the
        /// interpreter version also sets the device type and push flag.
        /// </summary>
        Task SaveClientProfile(string imagePath, string firstName, string lastName, 
            Language nativeLanguage, ServiceType defaultServiceType);

        Task SaveInterpreterProfile(string imagePath, string firstName, string lastName, 
            DeviceTypeEnum deviceType, bool enablePushNotifications);

        Task SaveDeviceType(DeviceTypeEnum deviceType);

        Task SetPushNotificationsEnabled(bool set);

        void SetLastSelectedLanguageTo(Language language);

        void SetLastSelectedOnDemandCommunicationType(CommunicationTypeEnum communicationType);

        /// <summary>
        /// Password recovery takes the server URL as an argument along with the email.
        /// </summary>
        Task RecoverPassword(string serverUrl, string email);

        Task SignInWithGoogle(string endpoint);

        Task SignInWithMicrosoft(string endpoint);
    }
}
