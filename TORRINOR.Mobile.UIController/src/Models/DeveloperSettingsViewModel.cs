/*
 * Lets the user point the app at a different backend. It shows the app version and build, loads
 * the stored base URL, and offers presets for QA, staging and the first production server. Preset
 * methods only change the bound Url; nothing is stored until Save writes it to the app info and
 * persists it.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using Xamarin.Essentials;
using TORRINOR.Mobile.Common.Constants;

namespace TORRINOR.Mobile.UIController.Models
{
    public class DeveloperSettingsViewModel : ViewModelBase
    {
        private readonly IAppInfoService _appInfoService;
        private string _url;

        public string Version
        {
            get
            {
                // Version and build with no space between them, for example 1.2.0(45).
                return AppInfo.VersionString + "(" + AppInfo.BuildString + ")";
            }
        }

        public string Url
        {
            get => _url;
            set
            {
                if (_url == value)
                    return;

                _url = value;
                OnPropertyChanged();
            }
        }

        public DeveloperSettingsViewModel(IValidationContainer validationContainer, IAppInfoService appInfoService) : base(validationContainer)
        {
            _appInfoService = appInfoService;
            Url = _appInfoService.Instance.BaseUrl;  
        }

        public void ChangeUrlToQA()
        {
            Url = "https://qa.interpreting-app.example/";
        }

        public void ChangeUrlToStaging()
        {
            Url = "https://staging.interpreting-app.example/";
        }

        public void ChangeUrlToProduction()
        {
            // Uses the first entry of the production server list.
            Url = Settings.ProductionServers[0].Url;
        }

        public void Save()
        {
            _appInfoService.Instance.BaseUrl = Url;
            _appInfoService.Save();
        }
    }
}
