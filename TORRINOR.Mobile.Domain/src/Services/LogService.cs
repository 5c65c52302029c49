/*
 * Uploads the app's accumulated local log and reports individual errors to the server, both on
 * background tasks and only for a signed-in user. SendLogs bundles the log text with the app
 * version and the device id, and deletes the local log only after the server accepts it.
 * SendErrorLog first writes the error to the local log, then posts it with a user agent built from
 * the device type, the OS version and the app version.
 */
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Log;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Domain.Services
{
    public class LogService : ILogService
    {
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public LogService(
            IApiModelProcessor apiModelProcessor,
            IUserService userService,
            IRestService restService
            )
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
        }

        public Task<int?> SendLogs()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                // AppVersion is the version followed by the build in brackets, so version 2.1 with
                // build 45 gives "2.1(45)".
                ApiResult<LogModel> apiModel = this._restService.LogSend(new LogModel()
                {
                    AppVersion = $"{AppInfo.VersionString}({AppInfo.BuildString})",
                    AppInstanceId = IoCHelper.Resolve<IAppInfoService>().Instance.DeviceID,
                    Message = LogHelper.GetLogMessages()
                });
                // Logs are removed only when Process accepts the result, so a failed or rejected
                // send keeps them for the next attempt.
                if (this._apiModelProcessor.Process(apiModel))
                {
                    LogHelper.RemoveLogs();

                    // Returns the Id of the created log record, or null if the response carries no
                    // data.
                    return apiModel.Data?.Id;
                }

                return null;
            });
        }

        public Task SendErrorLog(int? callId, int? code, string eventName, string message)
        {
            // Written to the local log before the sign-in check, so the error is kept locally even
            // when it is not sent.
            LogHelper.Call(nameof(LogService), nameof(this.SendErrorLog), $"CallId: {callId}, Code: {code}, Description: {message}");

            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return;
                }

                // Errors with code 31205 are never sent to the server. They are still in the local
                // log from the call above.
                if (code == 31205)
                {
                    return;
                }

                var apiResult = this._restService.LogSendError(new ClientLogModel
                {
                    CallId = callId,
                    Code = code,
                    Event = eventName,
                    UserAgent = $"{ApplicationSettings.DeviceType} {DeviceInfo.VersionString}, {AppInfo.VersionString}({AppInfo.BuildString})",
                    Message = message,
                });
            });
        }
    }
}
