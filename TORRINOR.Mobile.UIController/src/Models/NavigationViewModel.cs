/*
 * Builds the version label for navigation. It prefixes the app version and build with a short name
 * for the backend the app is set to.
 */
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models
{
    public class NavigationViewModel : ViewModelBase
    {
        private readonly IAppInfoService _appInfoService;

        public IAppearanceManager AppearanceManager { get; }

        public NavigationViewModel(IValidationContainer validationContainer, IAppInfoService appInfoService, IAppearanceManager appearanceManager) : base(validationContainer)
        {
            _appInfoService = appInfoService;
            AppearanceManager = appearanceManager;
        }

        /// <summary>
        /// Compares the stored base URL by exact string match against the five regional production
        /// servers, then the staging and QA addresses. A URL equal to the UK server gives "UK 1.2.0
        /// (45)". Any other URL, including one that differs only by a trailing slash, gets no
        /// prefix: "1.2.0 (45)".
        /// </summary>
        public string GetVersion()
        {
            string ver = null;
            if (_appInfoService.Instance.BaseUrl == Settings.USProductionServer.Url)
            {
                ver = "US";
            }
            else if (_appInfoService.Instance.BaseUrl == Settings.AUProductionServer.Url)
            {
                ver = "AU";
            }
            else if (_appInfoService.Instance.BaseUrl == Settings.EUProductionServer.Url)
            {
                ver = "EU";
            }
            else if (_appInfoService.Instance.BaseUrl == Settings.UKProductionServer.Url)
            {
                ver = "UK";
            }
            else if (_appInfoService.Instance.BaseUrl == Settings.CAProductionServer.Url)
            {
                ver = "CA";
            }else if (_appInfoService.Instance.BaseUrl == "https://staging.interpreting-app.example/")
            {
                ver = "STAGING";
            }
            else if (_appInfoService.Instance.BaseUrl == "https://qa.interpreting-app.example/")
            {
                ver = "QA";
            }
            if (ver != null)
            {
                return ver + " " + AppInfo.VersionString + " (" + AppInfo.BuildString + ")";
            }

            return AppInfo.VersionString + " (" + AppInfo.BuildString + ")";
        }

    }
}
