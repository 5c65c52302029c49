/*
 * Provides interpreter profile info that is cached, backed by a local repository and refreshed
 * from the REST profile endpoint. The constructor uses CacheHelper.Wrap with the value 60000 to
 * combine the refresh method and the repository read into one CachedMethod. GetInterpreterInfo
 * hands out that single shared wrapper, and InvalidateCachedInterpreterInfo tells it to drop its
 * cached value. Signing out clears the repository through the UserSignOut handler subscribed at
 * construction.
 */
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.DataAccess.Repositories;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System;

namespace TORRINOR.Mobile.Domain.Services
{
    public class InterpreterService : IInterpreterService
    {
        private readonly IValidationContainer _validationContainer;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IInterpreterInfoRepository _interpreterInfoRepository;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        private readonly CachedMethod<InterpreterInfo> _getInterpreterInfoMethod;

        public InterpreterService(
            IValidationContainer validationContainer,
            IApiModelProcessor apiModelProcessor,
            IInterpreterInfoRepository interpreterInfoRepository,
            IUserService userService,
            IRestService restService
            )
        {
            _validationContainer = validationContainer;
            _apiModelProcessor = apiModelProcessor;
            _interpreterInfoRepository = interpreterInfoRepository;
            _userService = userService;
            _restService = restService;

            _userService.UserSignOut += UserServiceOnUserSignOut;

            // One wrapper instance lives as long as the service, so invalidating it affects every
            // caller holding it.
            _getInterpreterInfoMethod = CacheHelper.Wrap(60000, UpdateInterpreterInfo, GetCachedInterpreterInfo);
        }

        public CachedMethod<InterpreterInfo> GetInterpreterInfo()
        {
            return _getInterpreterInfoMethod;
        }

        public void InvalidateCachedInterpreterInfo()
        {
            _getInterpreterInfoMethod.InvalidateCache();
        }

        private void UpdateInterpreterInfo()
        {
            // When signed out, the refresh leaves the repository exactly as it was.
            if (!_userService.IsAuthenticated)
            {
                return;
            }

            ApiResult<InterpreterInfoModelMobile> interpreterInfoModel = _restService.ProfileGetInterpreterInfo();
            // The repository is cleared before the result is checked, so a rejected call leaves it
            // empty rather than holding the previous user's or previous call's info.
            this._interpreterInfoRepository.Clear();

            if (_apiModelProcessor.Process(interpreterInfoModel))
            {
                // Only IsMultiAccount is copied from the response into the stored record.
                InterpreterInfo interpreterInfo = this._interpreterInfoRepository.GetOrCreate();

                interpreterInfo.IsMultiAccount = interpreterInfoModel.Data.IsMultiAccount;
            }
        }

        private InterpreterInfo GetCachedInterpreterInfo()
        {
            return this._interpreterInfoRepository.GetOrCreate();
        }
        
        private void UserServiceOnUserSignOut(object sender, EventArgs e)
        {
            this._interpreterInfoRepository.Clear();
        }
    }
}
