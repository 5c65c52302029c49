/*
 * Fetches the pre-call custom form for a client company account from the REST service on a worker
 * thread. It returns null when no user is signed in or when the API processor rejects the
 * response.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class CustomFormService : ICustomFormService
    {
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public CustomFormService(IApiModelProcessor apiModelProcessor, IUserService userService, IRestService restService)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
        }

        public Task<FormApiModel> GetPreCallForm(int clientCompanyAccountId)
        {
            return Task<FormApiModel>.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return null;
                    }

                    var result = _restService.FormsGetPreCallForm(clientCompanyAccountId);

                    // Data is passed through as is, so an accepted response with no payload also
                    // yields null.
                    return _apiModelProcessor.Process(result) ? result.Data : null;
                });
        }
    }
}
