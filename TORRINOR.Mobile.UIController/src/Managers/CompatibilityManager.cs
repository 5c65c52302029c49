/*
 * Checks whether this app build matches what the server reports and shows an update dialog when it
 * is not up to date. A check runs only for an authenticated user with internet access while the
 * app info's IsAppCompatibilityChecked flag is false. A lock-guarded _loading flag stops a second
 * check from starting while one is in flight. The server response is first checked against the
 * local version, and failures are queued in the validation container; Clear resets the checked
 * flag so the next call asks the server again.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Xamarin.Essentials;
using Version = TORRINOR.Mobile.Infrastructure.Common.Data.Version;

namespace TORRINOR.Mobile.UIController.Managers {
    public class CompatibilityManager : ICompatibilityManager {
        private readonly IAppInfoService _appInfoService;
        private readonly IAppsMarket _appsMarket;
        private readonly IValidationContainer _validationContainer;
        private readonly ICompatibilityService _compatibilityService;
        private readonly IUserService _userService;
        /// <summary>
        /// _loading is tested and set under _loadingLock so that only one caller gets past the
        /// guard. Concurrent callers return at once instead of waiting for the result.
        /// </summary>
        private bool _loading;
        private readonly object _loadingLock = new object();

        public CompatibilityManager(IAppInfoService appInfoService, IAppsMarket appsMarket, IValidationContainer validationContainer, ICompatibilityService compatibilityService, IUserService userSerivce) {
            _appInfoService = appInfoService;
            _appsMarket = appsMarket;
            _validationContainer = validationContainer;
            _compatibilityService = compatibilityService;
            _userService = userSerivce;
        }
        public async Task CheckServerCompatibilityIfNeeded() {
            if (_userService.IsAuthenticated == false || _appInfoService.Instance.IsAppCompatibilityChecked || Connectivity.NetworkAccess != NetworkAccess.Internet) {
                return;
            }

            lock (_loadingLock) {
                if (_loading) {
                    return;
                }
                
                _loading = true;
            }

            try {
                var data = await _compatibilityService.GetServerCompatibility();
                if (data != null) {
                    // UpToDate shows nothing, and any other status that passed validation shows
                    // the incompatibility dialog.
                    if (ValidateCompatibilityData(data)) {
                        if (data.Compatibility != Compatibility.UpToDate) {
                            // The argument is true when the update is optional, meaning any status
                            // other than Incompatible.
                            AppIncompatibilityDialogModel.GetOrCreate().Show(data.Compatibility != Compatibility.Incompatible, _appsMarket);
                        }
                    } else {
                        // ValidateCompatibilityData has already queued its error, so this hands it
                        // to the shared validation helper.
                        ValidationHelper.CheckOrShowError();
                    }
                }
            } finally {
                // This assignment is not made under the lock. It is also made when
                // GetServerCompatibility throws, so later calls can check again. A null response
                // is ignored without any message.
                _loading = false;
            }
        }

        public void Clear() {
            _appInfoService.Instance.IsAppCompatibilityChecked = false;
        }
        
        /// <summary>
        /// The local version is VersionString followed by BuildString in parentheses; for example,
        /// 2.3.1 and 45 give 2.3.1(45). A parse failure throws, and the exception leaves
        /// CheckServerCompatibilityIfNeeded after its finally block clears _loading.
        /// </summary>
        private bool ValidateCompatibilityData(CompatibilityResponseModel data) {
            var currentVersion = Version.Parse(AppInfo.VersionString + "(" + AppInfo.BuildString + ")");
            if (currentVersion.IsUndefined) {
                throw new Exception("Unable to parse app version " + AppInfo.VersionString + "(" + AppInfo.BuildString + ")");
            }
            
            var status = data.Compatibility;
            var serverVersion = Version.Parse(data.LatestVersion);
            var serverCompatible = Version.Parse(data.CompatibleVersion);
            var serverRequested = Version.Parse(data.RequestedVersion);

            LogHelper.Info($"version={currentVersion}, compatibility={status}, latest={serverVersion}, compatible={serverCompatible}, requested={serverRequested}");
            
            string error = null;
            // The server's requested version must equal the current one. UpToDate then also
            // requires current not below latest, UpdateAvailable requires current below latest,
            // and other statuses such as Incompatible pass on the requested check alone.
            if (currentVersion != serverRequested) {
                error = $"Requested app version {serverRequested} is different with current {currentVersion}";
            } else if (status == Compatibility.UpToDate) {
                if (currentVersion < serverVersion) {
                    error = $"Wrong up-to-date status received. Latest app version {serverVersion} is higher than current {currentVersion}";
                }
            } else if (status == Compatibility.UpdateAvailable) {
                if (currentVersion >= serverVersion) {
                    error = $"Wrong update-available status received. Current app version {currentVersion} isn't less than latest version {serverVersion} received from server.";
                }
            }

            if (error == null) {
                return true;
            }
                
            _validationContainer.Add(new ValidationMessage(error));
            return false;
        }
    }        
}
