/*
 * Fetches the signed-in user's accounts on a background task: an authentication check gates the
 * REST call, and IApiModelProcessor decides whether the response is usable, so callers get the
 * account data or null.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using TORRINOR.Mobile.Domain.Api.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class AccountService : IAccountService
    {
        private readonly IValidationContainer _validationContainer;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public AccountService(IValidationContainer validationContainer,
                              IApiModelProcessor apiModelProcessor, 
                              IUserService userService,
                              IRestService restService)
        {
            _validationContainer = validationContainer;
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
        }

        public Task<AccountsModel> GetAccounts()
        {
            // The blocking REST call runs off the caller's thread, and the task yields null both
            // when no user is signed in, in which case no request is sent, and when processing
            // fails.
            return Task.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                        return null;
                    
                    var loginResult = _restService.MultiAccountGetAccounts();

                    // When Process fails it has already recorded the errors and signalled a 401,
                    // so this method only needs to return null.
                    var processResult = _apiModelProcessor.Process(loginResult);
                    if (processResult)
                    {
                        return loginResult.Data;
                    }

                    return null;
                });
        }
    }
}
