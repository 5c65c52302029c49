/*
 * Records one sign-in request: the URL tried, a title and the API result it returned.
 */
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;

namespace TORRINOR.Mobile.Domain.Models.Account
{
    public class SignInAttempt
    {
        public ApiResult<SignInResponseModel> ResponseModel { get; }

        public string Url { get; }

        /// <summary>
        /// Computed from ResponseModel.IsValid() on every read, so a null ResponseModel would throw
        /// here.
        /// </summary>
        public bool Success => ResponseModel.IsValid();

        public string Title { get; }

        public SignInAttempt(string url, ApiResult<SignInResponseModel> responseModel, string title)
        {
            Url = url;
            ResponseModel = responseModel;
            Title = title;
        }
    }
}
