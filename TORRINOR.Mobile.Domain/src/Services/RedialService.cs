/*
 * Looks up redial details for the last call recorded in app info, on a background task. It returns
 * null when the user is not authenticated, when no last call is stored, or when the processor
 * rejects the response.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
  public class RedialService : IRedialService
  {
    private readonly IApiModelProcessor _apiModelProcessor;
    private readonly IUserService _userService;
    private readonly IRestService _restService;
    private readonly IAppInfoService _appInfoService;

    public RedialService(
      IAppInfoService appInfoService,
      IUserService userService,
      IRestService restService,
      IApiModelProcessor apiModelProcessor)
    {
      _apiModelProcessor = apiModelProcessor;
      _userService = userService;
      _restService = restService;
      _appInfoService = appInfoService;
    }

    public Task<RedialInfoModel> GetRedialInfo(int companyAccountId)
    {
      return Task.Factory.StartNew(() =>
      {
        if (!_userService.IsAuthenticated)
          return null;

        var lastCallId = _appInfoService.Instance.LastCallId;
        if (lastCallId != null)
        {
          var apiResult = _restService.GetRedialInfo(lastCallId.Value, companyAccountId);
          if (_apiModelProcessor.Process(apiResult))
          {
            // With no interpreter info, the stored last call id is cleared and saved, so later
            // requests return null without calling the server. The data is still returned.
            if (apiResult.Data?.InterpreterInfo == null)
            {
              _appInfoService.Instance.LastCallId = null;
              _appInfoService.Save();
            }

            return apiResult.Data;
          }
        }

        return (RedialInfoModel)null;
      });
    }
  }
}
