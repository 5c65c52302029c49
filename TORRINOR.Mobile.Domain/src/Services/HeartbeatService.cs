/*
 * Sends a heartbeat to the server on a background task and reports whether the call was accepted.
 * It uses the same sign-in check and ApiResult processing as the other REST-backed services.
 */
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services
{
    public class HeartbeatService : IHeartbeatService
    {
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public HeartbeatService(
            IApiModelProcessor apiModelProcessor,
            IUserService userService,
            IRestService restService)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
        }

        public Task<bool> HeartbeatOnline()
        {
            return Task.Factory.StartNew(() =>
            {
                // Being signed out counts as success: the task yields true without contacting the
                // server. A caller therefore sees false only for a signed-in user whose heartbeat
                // result Process rejected.
                if (!_userService.IsAuthenticated)
                {
                    return true;
                }

                ApiResult apiResult = _restService.HeartbeatOnline();
                return _apiModelProcessor.Process(apiResult);
            });
        }
    }
}
