/*
 * Keeps the app's signed-in user. At construction it loads the stored User row. It signs in by
 * password against each configured server, or through a Google or Microsoft web login, and signs
 * out on request or whenever the API processor raises Unauthorized. Each server response goes
 * through _apiModelProcessor.Process, and local state changes only when that returns true.
 * CurrentUser is mirrored in the User table: SaveUser copies profile fields onto it and raises
 * ProfileUpdated. A finished sign-in raises UserSignIn with the initial data after the user,
 * profile and branding are stored, and sign-out deletes the User rows before raising UserSignOut.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services
{
    public class UserService : IUserService
    {
        
        private readonly IDbContext _dbContext;
        private readonly IValidationContainer _validationContainer;
        private readonly IMediaService _mediaService;
        private readonly IRestService _restService;
        private readonly IBrandingService _brandingService;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IProcessStorage _processStorage;
        private readonly IAppInfoService _appInfoService;
        private readonly IWebAuthenticatorFixed _webAuthenticatorFixed;

        /// <summary>
        /// Carries the initial data from the sign-in response, so subscribers get reference data
        /// without another request.
        /// </summary>
        public event EventHandler<InitialDataResponseModel> UserSignIn;
        public event EventHandler UserSignOut;
        public event EventHandler<ProfileModel> ProfileUpdated;

        public User CurrentUser { get; private set; }//do not assign this propery directly
        /// <summary>
        /// Being authenticated means only that CurrentUser is set; no token expiry is checked here.
        /// </summary>
        public bool IsAuthenticated => CurrentUser != null;
        /// <summary>
        /// True only while a Google or Microsoft web login is in progress; the finally blocks reset
        /// it even when the login fails or is cancelled.
        /// </summary>
        public bool IsAuthenticating { get; private set; }

        public UserService(
            IDbContext dbContext,
            IValidationContainer validationContainer,
            IMediaService mediaService,
            IProcessStorage processStorage,
            IApiModelProcessor apiModelProcessor,
            IBrandingService brandingService,
            IRestService restService,
            IAppInfoService appInfoService,
            IWebAuthenticatorFixed webAuthenticatorFixed)
        {
            _dbContext = dbContext;
            _validationContainer = validationContainer;
            _mediaService = mediaService;
            _processStorage = processStorage;
            _apiModelProcessor = apiModelProcessor;
            _brandingService = brandingService;
            _restService = restService;
            _appInfoService = appInfoService;
            _webAuthenticatorFixed = webAuthenticatorFixed;

            // Any API response the processor reports as unauthorized leads to SignOut through this
            // handler.
            _apiModelProcessor.Unauthorized += ApiModelProcessorOnUnauthorized;

            // Restoring the persisted user here lets a previous session survive an app restart
            // without signing in again.
            Init();
        }

        private void Init()
        {
            // Reads the first User row, or null when the table is empty, which leaves the app
            // signed out.
            if(CurrentUser == null)
                CurrentUser = _dbContext.RunDbOperation(() => _dbContext.Db.Table<User>().FirstOrDefault());
        }

        public bool CheckIfUserIsEnabled()
        {
            // A signed-out app counts as enabled; only a signed-in, locked user gets false and a
            // queued validation message.
            if (IsAuthenticated && CurrentUser.IsLocked)
            {
                _validationContainer.Add(new ValidationMessage("Your account is disabled. Please contact your administrator"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries the credentials on every server from GetServersToWorkWith in turn, with blocking
        /// calls on a pool thread. It returns null when it has already finished the sign-in (zero
        /// or one success). With servers A and B where only B succeeds, B is processed and null is
        /// returned. If both succeed, the two attempts are returned and nothing is stored, so the
        /// caller must pick one and pass it to ProcessSignIn.
        /// </summary>
        public async Task<IList<SignInAttempt>> SignIn(string email, string password)
        {
            LogHelper.Call(nameof(UserService), nameof(SignIn));
            var attemps = await Task.Factory.StartNew(() =>
            {
                var servers = _appInfoService.GetServersToWorkWith();
                var attempts = new List<SignInAttempt>();

                foreach (var server in servers)
                {
                    var response = _restService.AccountSignIn(server.Url, new SignInRequestModel
                    {
                        Email = email,
                        Password = password,
                        AppInstanceId = _appInfoService.Instance.DeviceID,
                        AccountTypeId = ApplicationSettings.ApplicationType == ApplicationType.Interpreter ? AccountTypeEnum.Interpreter : AccountTypeEnum.Client,
                        DeviceInfo = new DeviceInfoModel()
                    });

                    attempts.Add(new SignInAttempt(server.Url, response, server.Title));
                }
                return attempts;
            });

            var successfulAttempts = attemps.Where(x => x.Success).ToList();

            if (successfulAttempts.Count == 0)
            {
                // With no success, the first attempt is still passed to ProcessSignIn, so
                // _apiModelProcessor handles its failed response and nothing is stored.
                await ProcessSignIn(attemps.FirstOrDefault()); //Process failed sign in
                return null;
            }

            if (successfulAttempts.Count == 1)
            {
                await ProcessSignIn(successfulAttempts.FirstOrDefault()); //Process successful sign in
                return null;
            }

            return successfulAttempts; //return successful attempts because we need to ask user to choose a server
        }

        /// <summary>
        /// Changes state only when Process accepts the response. The order matters: the User row is
        /// inserted first, and SaveUser then fills and updates it; SaveUser does nothing while
        /// CurrentUser is null. Branding is stored next, then the attempt's URL becomes BaseUrl.
        /// </summary>
        public async Task ProcessSignIn(SignInAttempt attempt)
        {
            var model = attempt.ResponseModel;
            if (_apiModelProcessor.Process(model))
            {
                CurrentUser = new User
                {
                    UserAccountId = model.Data.UserAccountId,
                    AuthorizationToken = model.Data?.Token,
                    Email = model.Data?.Profile.Email
                };
                _dbContext.RunDbOperation(() => _dbContext.Db.Insert(CurrentUser));
                SaveUser(model.Data?.Profile);

                if (ApplicationSettings.IsBrandingEnabled)
                {
                    await _brandingService.SaveBrandingSettings(model.Data?.Branding);
                }

                // BaseUrl is set to the server the user signed in against, whichever of several
                // servers accepted.
                _appInfoService.Instance.BaseUrl = attempt.Url;
                _appInfoService.Save();

                // Subscribers load the reference data (dictionaries, quick dial, memberships) from
                // this payload, so it fires only after the user and branding are stored. Cache
                // marks left by calls still running at the last sign-out are dropped first.
                CacheStateManager.CleanCache();
                UserSignIn?.Invoke(this, new InitialDataResponseModel
                {
                    UserAccountId = model.Data.UserAccountId,
                    Profile = model.Data.Profile,
                    Branding = model.Data.Branding,
                    Dictionaries = model.Data.Dictionaries,
                    QuickDialSettings = model.Data.QuickDialSettings
                });
            }
        }

        public async Task SignOut()
        {
            LogHelper.Call(nameof(UserService), nameof(SignOut));
            // The sign-out body is handed to _processStorage, keyed by this method's full caller
            // name.
            await _processStorage.StartProcessIfNeeded(this, RuntimeInfoHelper.CallerMethodFullName(this, nameof(SignOut)), false, async () =>
            {
                // Once CurrentUser is null, a repeated sign-out does nothing, for example an
                // Unauthorized event that arrives after sign-out.
                if (!IsAuthenticated)
                    return;

                var result = await Task.Factory.StartNew(() => _restService.AccountSignOut(new SignOutRequestModel { AppInstanceId = _appInfoService.Instance.DeviceID }));
                // The server result is processed, but local data is cleared whatever it is, so a
                // rejected token does not keep the user signed in on the device.
                _apiModelProcessor.Process(result);
                _dbContext.RunDbOperation(() => _dbContext.Db.DeleteAll<User>());
                CurrentUser = null;
                CacheStateManager.CleanCache();
                // Raised last, so subscribers already see CurrentUser as null and the cache
                // cleared.
                UserSignOut?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Fetches the profile from the server when signed in and applies it through SaveUser only
        /// if the response is accepted.
        /// </summary>
        public Task UpdateProfile()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!IsAuthenticated)
                    return;
                var response = _restService.ProfileGetProfile();
                if (_apiModelProcessor.Process(response))
                    SaveUser(response.Data);
            });
        }

        /// <summary>
        /// Returns CurrentUser after the refresh whether or not the refresh succeeded; this is null
        /// when signed out.
        /// </summary>
        public async Task<User> GetProfile()
        {
            await UpdateProfile();
            return CurrentUser;
        }

        /// <summary>
        /// Returns without effect when there is no profile or no user. Otherwise it overwrites the
        /// profile fields, updates the stored row and raises ProfileUpdated with the server's
        /// model.
        /// </summary>
        public void SaveUser(ProfileModel profileModel)
        {
            if(profileModel == null)
                return;
            if(CurrentUser == null)
                return;

            CurrentUser.ImageUrl = profileModel.ImageUrl;
            CurrentUser.ImageKey = profileModel.ImageKey;
            CurrentUser.FirstName = profileModel.FirstName;
            CurrentUser.LastName = profileModel.LastName;
            CurrentUser.Email = profileModel.Email;
            // A profile without ClientProfile sets these client fields to null.
            CurrentUser.NativeLanguage = profileModel.ClientProfile?.NativeLanguage;
            CurrentUser.DefaultServiceType = profileModel.ClientProfile?.DefaultServiceType;
            CurrentUser.PhoneNumber = profileModel.PhoneMobile;
            // A profile without InterpreterProfile likewise sets the interpreter fields to null.
            CurrentUser.ForceOnline = profileModel.InterpreterProfile?.ForceOnline;
            CurrentUser.InterpreterDeviceType = profileModel.InterpreterProfile?.DeviceType;
            CurrentUser.PushNotificationsEnabled = profileModel.InterpreterProfile?.PushNotificationsEnabled;
            CurrentUser.IsLocked = profileModel.IsLocked;
            CurrentUser.Title = profileModel.ClientProfile?.Title;

            _dbContext.RunDbOperation(() => _dbContext.Db.Update(CurrentUser));
            ProfileUpdated?.Invoke(this, profileModel);
        }

        /// <summary>
        /// A non-null imagePath is sent as base64 and a null one as an empty string. Email and
        /// phone are copied from CurrentUser, so this call does not change them.
        /// </summary>
        public Task SaveClientProfile(string imagePath, string firstName, string lastName, Language nativeLanguage, ServiceType defaultServiceType)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!IsAuthenticated)
                    return;
                var response = _restService.ProfileUpdateProfile(new ProfileModel
                {
                    Image = imagePath != null ? FileHelper.FileToBase64(imagePath) : string.Empty,
                    FirstName = firstName,
                    LastName = lastName,
                    Email = CurrentUser.Email,
                    PhoneMobile = CurrentUser.PhoneNumber,
                    ClientProfile = new ClientProfileData
                    {
                        NativeLanguage = nativeLanguage,
                        DefaultServiceType = defaultServiceType
                    }
                });

                if (_apiModelProcessor.Process(response))
                {
                    if (!String.IsNullOrEmpty(imagePath))
                        FileHelper.DeleteFile(imagePath);

                    SaveUser(response.Data);
                }
            });
        }

        /// <summary>
        /// Same flow as SaveClientProfile, but it sends interpreter data that includes the current
        /// SignalR connection id.
        /// </summary>
        public Task SaveInterpreterProfile(
            string imagePath,
            string firstName,
            string lastName,
            DeviceTypeEnum deviceType,
            bool enablePushNotifications)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!IsAuthenticated)
                    return;

                var response = _restService.ProfileUpdateProfile(new ProfileModel
                {
                    Image = imagePath != null ? FileHelper.FileToBase64(imagePath) : String.Empty,
                    FirstName = firstName,
                    LastName = lastName,
                    Email = CurrentUser.Email,
                    PhoneMobile = CurrentUser.PhoneNumber,
                    InterpreterProfile = new InterpreterProfileData
                    {
                        ForceOnline = CurrentUser.ForceOnline.GetValueOrDefault(),
                        DeviceType = deviceType,
                        PushNotificationsEnabled = enablePushNotifications,
                        ConnectionId = _appInfoService.Instance.SignalRConnectionId
                    }
                });

                if (_apiModelProcessor.Process(response))
                {
                    if (!String.IsNullOrEmpty(imagePath))
                        FileHelper.DeleteFile(imagePath);

                    SaveUser(response.Data);
                }
            });
        }

        public Task SaveDeviceType(DeviceTypeEnum deviceType)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!IsAuthenticated)
                    return;
                ApiResult response = _restService.ProfileSetDeviceType(deviceType);

                if (_apiModelProcessor.Process(response))
                {
                    // SaveChanges writes the row only if the same account is still signed in,
                    // since this runs on a pool thread and a sign-out can happen meanwhile.
                    SaveChanges(CurrentUser, u => u.InterpreterDeviceType = deviceType);
                }
            });
        }

        public Task SetPushNotificationsEnabled(bool set)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!IsAuthenticated)
                    return;
                ApiResult response = _restService.ProfileSetPushNotificationsEnabled(set);

                if (_apiModelProcessor.Process(response))
                {
                    SaveChanges(CurrentUser, u => u.PushNotificationsEnabled = set);
                }
            });
        }

        /// <summary>
        /// Stores the value locally only; nothing is sent to the server.
        /// </summary>
        public void SetLastSelectedLanguageTo(Language language)
        {
            if (!IsAuthenticated)
                return;
            // Skips the write when the value is the same instance or has the same Id. For example,
            // a stored language with Id 5 and a new instance with Id 5 cause no write.
            if (CurrentUser.LastSelectedLanguageTo == language || CurrentUser.LastSelectedLanguageTo?.Id == language?.Id)
                return;
            SaveChanges(CurrentUser, u => u.LastSelectedLanguageTo = language);
        }

        public void SetLastSelectedOnDemandCommunicationType(CommunicationTypeEnum communicationType)
        {
            if (!IsAuthenticated)
                return;
            if (CurrentUser.LastSelectedOnDemandCommunicationType == communicationType)
                return;
            SaveChanges(CurrentUser, u => u.LastSelectedOnDemandCommunicationType = communicationType);
        }

	    /// <summary>
	    /// Needs no signed-in user and goes to the server URL it is given.
	    /// </summary>
	    public Task RecoverPassword(string serverUrl, string email)
	    {
		    return Task.Factory.StartNew(() =>
		    {
                ApiResult response = _restService.AccountResetPassword(serverUrl, new ForgotPasswordModel()
                {
                    Email = email
                });
                _apiModelProcessor.Process(response);
            });
        }

        #region Helpers

        /// <summary>
        /// Compares account IDs, not object references, so a reloaded User for the same account
        /// still matches.
        /// </summary>
        private bool IsAuthentificatedAs(User user)
        {
            return IsAuthenticated && CurrentUser.UserAccountId == user.UserAccountId;
        }

        /// <summary>
        /// The mutator changes the object in memory at once. The row is written only if that user
        /// is still the signed-in account, and the return value reports whether it was written.
        /// </summary>
        private bool SaveChanges(User user, Action<User> mutator)
        {
            mutator(user);

            bool saved = false;

            _dbContext.RunDbOperation(() =>
            {
                if (IsAuthentificatedAs(user))
                {
                    _dbContext.Db.Update(user);
                    saved = true;
                }
            });

            return saved;
        }

        #endregion

        /// <summary>
        /// Opens the web authenticator at the Google sign-in URL built for the endpoint, with a
        /// callback URI. A TaskCanceledException, as when the user dismisses the login, is ignored.
        /// Other exceptions are logged and produce the generic message.
        /// </summary>
        public async Task SignInWithGoogle(string endpoint)
        {
            IsAuthenticating = true;
            // The same message is also used by ProcessOathSignIn when the result lacks a token or
            // account id.
            var errorMessage =
                "Your Google credentials do not match our records.Please reach out to your LSC administrator to request a new invitation";
            try
            {
                var result = await _webAuthenticatorFixed.AuthenticateAsync(new Uri(_restService.GetGoogleSignInUrl(endpoint)),
                    new Uri("norlaro://"));
                await ProcessOathSignIn(endpoint, result, errorMessage);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                _validationContainer.Add(new ValidationMessage(errorMessage));
            }
            finally
            {
                IsAuthenticating = false;
            }
        }

        /// <summary>
        /// Needs both token and userAccountId in the result. It inserts a user with an empty email,
        /// stores the endpoint as BaseUrl, then asks for the initial data, which fills in the
        /// profile through SaveUser.
        /// </summary>
        private async Task ProcessOathSignIn(string endpoint, WebAuthenticatorResult result, string errorMessage)
        {
            if (result != null && result.Properties != null && result.Properties.ContainsKey("token") && result.Properties.ContainsKey("userAccountId"))
            {
                CurrentUser = new User
                {
                    UserAccountId = int.Parse(result.Properties["userAccountId"]),
                    AuthorizationToken = result.Properties["token"],
                    Email = ""
                };
                _dbContext.RunDbOperation(() => _dbContext.Db.Insert(CurrentUser));
                _appInfoService.Instance.BaseUrl = endpoint;
                _appInfoService.Save();

                // GetInitialData takes no URL argument; BaseUrl and the new user are stored just
                // before it.
                var model = _restService.GetInitialData(new InitialDataRequestModel()
                {
                    AppInstanceId = _appInfoService.Instance.DeviceID,
                    AccountTypeId = ApplicationSettings.ApplicationType == ApplicationType.Interpreter ? AccountTypeEnum.Interpreter : AccountTypeEnum.Client,
                    DeviceInfo = new DeviceInfoModel(),
                    UserAccountId = CurrentUser.UserAccountId
                });
                
                if (_apiModelProcessor.Process(model))
                {
                    SaveUser(model.Data?.Profile);

                    if (ApplicationSettings.IsBrandingEnabled)
                        await _brandingService.SaveBrandingSettings(model.Data?.Branding);

                    CacheStateManager.CleanCache();
                    UserSignIn?.Invoke(this, model.Data);
                }
                else
                {
                    // If the initial data is rejected, the inserted row and CurrentUser are rolled
                    // back, so the app does not stay partly signed in.
                    _dbContext.RunDbOperation(() => _dbContext.Db.DeleteAll<User>());
                    CurrentUser = null;
                }
            }
            else
            {
                // Only an "error" value of "locked" gets its own message; anything else, including
                // a null result, gets the provider message.
                if (result?.Properties?.ContainsKey("error") == true && result?.Properties?["error"] == "locked")
                    _validationContainer.Add(new ValidationMessage(
                        "Your account has been locked. Please email your administrator for more information"));
                else
                    _validationContainer.Add(new ValidationMessage(errorMessage));
            }
        }

        /// <summary>
        /// Same flow as SignInWithGoogle, using the Microsoft sign-in URL.
        /// </summary>
        public async Task SignInWithMicrosoft(string endpoint)
        {
            IsAuthenticating = true;
            var errorMessage =
                "Your Microsoft credentials do not match our records.Please reach out to your LSC administrator to request a new invitation";
            try
            {
                var result = await _webAuthenticatorFixed.AuthenticateAsync(new Uri(_restService.GetMicrosoftSignInUrl(endpoint)),
                    new Uri("norlaro://"));
                await ProcessOathSignIn(endpoint, result, errorMessage);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                _validationContainer.Add(new ValidationMessage(errorMessage));
            }
            finally
            {
                IsAuthenticating = false;
            }
        }


        /// <summary>
        /// Because this is async void, an exception from SignOut is not returned to the processor
        /// that raised the event.
        /// </summary>
        private async void ApiModelProcessorOnUnauthorized(object sender, EventArgs e)
        {
            await SignOut();
        }
    }
}
