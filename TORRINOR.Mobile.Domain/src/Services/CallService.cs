/*
 * Wraps call-related REST requests for an authenticated user. GetCalls, SendRating and
 * DismissRating each run a synchronous IRestService call inside Task.Factory.StartNew. Each lets
 * the IApiModelProcessor decide whether the response succeeded. Each short-circuits to null or
 * false when no user is signed in, so callers get the same value for "not signed in" and "request
 * failed". Incoming-call notification dismissal is delegated to an optional notifier and
 * serialized by a private lock.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class CallService : ICallService
    {
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IAppInfoService _appInfoService;
        private readonly IIncomingCallNotifier _incomingCallNotifier;
        private readonly IUserService _userService;
        private readonly IRestService _restService;
        /// <summary>
        /// Guards only DismissIncomingCallNotification, so concurrent dismiss requests reach the
        /// notifier one at a time.
        /// </summary>
        private readonly object _incomingCallNotificationLock = new object();

        public CallService(IApiModelProcessor apiModelProcessor,
                           IUserService userService,
                           IRestService restService,
                           IAppInfoService appInfoService,
                           IIncomingCallNotifier incomingCallNotifier = null)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
            _appInfoService = appInfoService;
            _incomingCallNotifier = incomingCallNotifier;
        }

        public Task<List<CallDTO>> GetCalls()
        {
            return Task<List<CallDTO>>.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return null;
                    }

                    var result = _restService.CallGetCalls();
                    // Yields null in three cases: when Process reports failure, when Data is null,
                    // or when Data.Calls is null. Otherwise it yields the server's list.
                    return _apiModelProcessor.Process(result) ? result.Data?.Calls : null;
                }
            );
        }

        /// <summary>
        /// Packs the three values into a CallRateRequestModel unchanged, with no range checks here.
        /// True means the processor accepted the response.
        /// </summary>
        public Task<bool> SendRating(int callId, int callQuality, int peerRate)
        {
            return Task<bool>.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return false;
                    }

                    var callRateRequestModel = new CallRateRequestModel
                                               {
                                                   CallId = callId,
                                                   CallQuality = callQuality,
                                                   PeerRate = peerRate
                                               };
                    var result = _restService.CallRate(callRateRequestModel);
                    return _apiModelProcessor.Process(result);
                }
            );
        }

        public Task<bool> DismissRating(int callId)
        {
            return Task<bool>.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return false;
                    }

                    var result = _restService.CallDismissRating(callId);
                    return _apiModelProcessor.Process(result);
                }
            );
        }

        public void DismissIncomingCallNotification()
        {
            lock (_incomingCallNotificationLock)
            {
                // Called while holding the lock. A notifier that blocks or re-enters this service
                // from another thread would hold up other dismiss calls.
                _incomingCallNotifier?.DismissIncomingCallNotification();
            }
        }
    }
}
