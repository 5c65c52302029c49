using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services
{
    /// <summary>
    /// Asks the server whether this app build and platform are supported.
    /// </summary>
    public class CompatibilityService : ICompatibilityService
    {
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;
        private readonly IAppInfoService _appInfoService;

        public CompatibilityService(IApiModelProcessor apiModelProcessor, IUserService userService, IRestService restService, IAppInfoService appInfoService)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
            _appInfoService = appInfoService;
        }

        public Task<CompatibilityResponseModel> GetServerCompatibility()
        {
            return Task<CompatibilityResponseModel>.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        // Null when signed out, distinct from a server reply.
                        return null;
                    }

                    var result = _restService.GetCompatibility(new CompatibilityRequestModel
                                                               {
                                                                   Version = $"{AppInfo.VersionString}({AppInfo.BuildString})",
                                                                   AppType = ApplicationSettings.ApplicationType,
                                                                   System = ApplicationSettings.DeviceType == Common.Enums.DeviceType.IOS ? Api.Models.Platform.IOS : Api.Models.Platform.Android
                                                               });

                    if (_apiModelProcessor.Process(result))
                    {
                        // Marked as checked only on a successful reply; the flag is set in memory
                        // on the shared instance, not saved here.
                        _appInfoService.Instance.IsAppCompatibilityChecked = true;
                    }

                    // Data is returned even when processing failed, so callers may get a partial
                    // or null model.
                    return result.Data;
                });
        }
    }
}
