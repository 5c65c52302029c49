/*
 * Maps each server endpoint the app calls to one method that builds the endpoint's address. Each
 * method then hands that address to the base class's ExecuteRequest or ExecuteStreamRequest, along
 * with an HTTP method, an optional body model and an optional file. Most addresses start from
 * BaseUrl, which is read from IAppInfoService on every call. Sign-in, password reset, the OAuth
 * links, the push provider call and GetFile instead use an address passed in or taken from
 * settings. The AuthorizationToken and TimeoutMilliseconds overrides here are resolved through
 * IoCHelper at the moment they are read. Every base address is joined to its path with no
 * separator, so it must end in a slash.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Api.Base;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Api.Models.Log;
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Api.Models.OneSignal;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;
using TORRINOR.Mobile.Domain.Api.Models.ScheduledCall;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.CompanySettings;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using Newtonsoft.Json;

namespace TORRINOR.Mobile.Domain.Api
{
    /// <summary>
    /// Holds no fields of its own, because every member reads shared state through IoCHelper.
    /// Requests therefore follow whichever user and instance those services report at call time,
    /// not at construction.
    /// </summary>
    public class RestService : RestServiceBase, IRestService
    {
        /// <summary>
        /// Looked up on every read. With no current user the null-conditional yields a null token,
        /// so a call made then supplies no token value to the base class.
        /// </summary>
        protected override string AuthorizationToken => IoCHelper.Resolve<IUserService>().CurrentUser?.AuthorizationToken;

        /// <summary>
        /// 20000 milliseconds, that is 20 seconds, supplied to the base class for the requests
        /// built here.
        /// </summary>
        protected override int TimeoutMilliseconds => 20000;

        /// <summary>
        /// Not cached, so a change to the instance's BaseUrl takes effect on the next call. Paths
        /// are appended directly: a BaseUrl ending in '/' plus 'api/mobile/v1/profile' gives the
        /// profile address.
        /// </summary>
        private string BaseUrl => IoCHelper.Resolve<IAppInfoService>().Instance.BaseUrl;

        #region Account

        /// <summary>
        /// Posts to the caller's serverUrl rather than BaseUrl, so the target does not depend on
        /// what IAppInfoService currently reports.
        /// </summary>
        public ApiResult<SignInResponseModel> AccountSignIn(string serverUrl, SignInRequestModel model)
        {
            return ExecuteRequest<SignInResponseModel>($"{serverUrl}api/mobile/v1/account/signin", HttpMethod.Post, model);
        }

        public ApiResult AccountSignOut(SignOutRequestModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/account/signout", HttpMethod.Post, model);
        }

        /// <summary>
        /// Like sign-in, this takes its server address from the argument, not from BaseUrl.
        /// </summary>
        public ApiResult AccountResetPassword(string serverUrl, ForgotPasswordModel model)
        {
            return ExecuteRequest($"{serverUrl}api/mobile/v1/account/reset-password", HttpMethod.Post, model);
        }

        /// <summary>
        /// Uses a web API route rather than a mobile one, with the company account id as the last
        /// path segment.
        /// </summary>
        public ApiResult<List<LanguagePolicyModel>> AccountGetLanguagePolicy(int companyAccountId)
        {
            return ExecuteRequest<List<LanguagePolicyModel>>($"{BaseUrl}api/web/company-account/language-policy/{companyAccountId}");
        }

        public ApiResult<CompanyListPoliciesDTO> AccountGetCompanyPolicies(ListPolicyTypeEnum listPolicyType)
        {
            // The enum is interpolated with its default ToString, so a defined member appears in
            // the path by name. An undefined value appears as its number.
            return ExecuteRequest<CompanyListPoliciesDTO>($"{BaseUrl}api/web/list-policy/company-policy/{listPolicyType}");
        }

        #endregion

        #region Multi Account

        public ApiResult<AccountsModel> MultiAccountGetAccounts()
        {
            return ExecuteRequest<AccountsModel>($"{BaseUrl}api/mobile/v1/multi-account/accounts");
        }

        #endregion

        #region Profile

        public ApiResult<ProfileModel> ProfileGetProfile()
        {
            return ExecuteRequest<ProfileModel>($"{BaseUrl}api/mobile/v1/profile");
        }

        public ApiResult<ProfileModel> ProfileUpdateProfile(ProfileModel model)
        {
            return ExecuteRequest<ProfileModel>($"{BaseUrl}api/mobile/v1/profile", HttpMethod.Post, model);
        }

        /// <summary>
        /// The enum value travels as the request body, not in the path.
        /// </summary>
        public ApiResult ProfileSetDeviceType(DeviceTypeEnum model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/profile/device-type", HttpMethod.Post, model);
        }

        /// <summary>
        /// The bool itself is the whole request body.
        /// </summary>
        public ApiResult ProfileSetDirectGsm(bool model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/profile/direct-gsm", HttpMethod.Post, model);
        }

        public ApiResult ProfileSetPushNotificationsEnabled(bool model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/profile/push-enabled", HttpMethod.Post, model);
        }

        public ApiResult<InterpreterInfoModelMobile> ProfileGetInterpreterInfo()
        {
            return ExecuteRequest<InterpreterInfoModelMobile>($"{BaseUrl}api/mobile/v1/profile/interpreter-info");
        }

        #endregion

        #region Dictionary

        public ApiResult<DictionariesModel> DictionaryGetDictionaries()
        {
            return ExecuteRequest<DictionariesModel>($"{BaseUrl}api/mobile/v1/dictionary");
        }

        #endregion

        #region Quick Dial

        public ApiResult<QuickDialSettingsDTO> RoutingGetSettings()
        {
            return ExecuteRequest<QuickDialSettingsDTO>($"{BaseUrl}api/mobile/v1/routing/quick-dial");
        }

        #endregion

        #region Call

        public ApiResult<CallsResponseModel> CallGetCalls()
        {
            return ExecuteRequest<CallsResponseModel>($"{BaseUrl}api/mobile/v1/call");
        }

        public ApiResult<CallDTO> CallGetCall(int callId)
        {
            return ExecuteRequest<CallDTO>($"{BaseUrl}api/mobile/v1/call/{callId}");
        }

        /// <summary>
        /// The rating details travel in the body, while dismissing a rating below needs only the
        /// call id in the path.
        /// </summary>
        public ApiResult CallRate(CallRateRequestModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/call/rate", HttpMethod.Post, model);
        }

        public ApiResult CallDismissRating(int callId)
        {
            // Posts with no body, so the call id in the path is the only input.
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/call/dismiss-rate/{callId}", HttpMethod.Post);
        }

        #endregion

        #region Push Notifications

        public ApiResult PushUpdateDeviceKeyForPushNotifications(PushIdModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/push/id", HttpMethod.Post, model);
        }

        #endregion

        #region Heartbeat

        public ApiResult HeartbeatOnline()
        {
            // Posts with no body and no ids, so the endpoint has nothing to go on but the request
            // and its token.
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/heartbeat/online", HttpMethod.Post);
        }

        #endregion

        #region Compatibility

        public ApiResult<CompatibilityResponseModel> GetCompatibility(CompatibilityRequestModel model)
        {
            // Posts the client's compatibility model and returns the server's answer as
            // CompatibilityResponseModel.
            return ExecuteRequest<CompatibilityResponseModel>($"{BaseUrl}api/mobile/v1/info/version", HttpMethod.Post, model);
        }

        #endregion

        #region Appointment

        #region Obsolete

        public ApiResult<AppointmentsModel> AppointmentGetAppointments()
        {
            // This list call stays on the v1 route, while the single-appointment and paged lists
            // below use v2.
            return ExecuteRequest<AppointmentsModel>($"{BaseUrl}api/mobile/v1/appointment");
        }

        #endregion

        public ApiResult<AppointmentInfoModel> AppointmentGetAppointment(int appointmentId)
        {
            return ExecuteRequest<AppointmentInfoModel>($"{BaseUrl}api/mobile/v2/appointment/{appointmentId}");
        }

        public ApiResult AppointmentAction(AppointmentActionModel model)
        {
            // One endpoint serves every appointment action, and which action is meant travels
            // inside the model.
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/action", HttpMethod.Post, model);
        }

        public ApiResult AppointmentCancelScheduledParticipation(AppointmentCancelModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/cancel-scheduled-participation", HttpMethod.Post, model);
        }

        public ApiResult AppointmentCancel(AppointmentCancelModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/cancel", HttpMethod.Post, model);
        }

        public ApiResult<AppointmentsPagerModel> AppointmentGetActionRequiredAppointments(QueryModel queryModel)
        {
            // The whole QueryModel is serialized to JSON by Newtonsoft and placed verbatim after
            // q=. Paging and filters are therefore whatever that model carries.
            return ExecuteRequest<AppointmentsPagerModel>($"{BaseUrl}api/mobile/v2/appointment/action-required?q={JsonConvert.SerializeObject(queryModel)}");
        }

        public ApiResult<AppointmentsPagerModel> AppointmentGetPastAppointments(QueryModel queryModel)
        {
            return ExecuteRequest<AppointmentsPagerModel>($"{BaseUrl}api/mobile/v2/appointment/completed?q={JsonConvert.SerializeObject(queryModel)}");
        }

        public ApiResult AppointmentConfirmTimes(AppointmentConfirmTimesModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/confirm-times", HttpMethod.Post, model);
        }

        public ApiResult AppointmentUploadSignature(int appointmentId, int? userAccountId, string fileName, Stream file)
        {
            // An absent userAccountId interpolates as an empty string. For example, appointment 12
            // with user 7 gives '.../signature/12/7', while appointment 12 with null gives
            // '.../signature/12/'. The body model is null and the stream goes as file content
            // under fileName.
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/signature/{appointmentId}/{(userAccountId.HasValue ? userAccountId.Value.ToString() : null)}", HttpMethod.Post, null, new FileContentModel(fileName, file));
        }

        public string AppointmentGetSignatureUrl(int appointmentSignatureId)
        {
            // Makes no request and only builds the address for a stored signature, using the same
            // path prefix as the upload above.
            return $"{BaseUrl}api/mobile/v1/appointment/signature/{appointmentSignatureId}";
        }

        #endregion

        #region Notes

        public ApiResult<AllNotesModel> GetAllNotes(QueryModel queryModel)
        {
            // Same q=JSON pattern as the paged appointment lists, here on the note route.
            return ExecuteRequest<AllNotesModel>($"{BaseUrl}api/mobile/v1/appointment/note?q={JsonConvert.SerializeObject(queryModel)}");
        }

        public ApiResult<NewNotesCountModel> GetNewNotesCount()
        {
            return ExecuteRequest<NewNotesCountModel>($"{BaseUrl}api/mobile/v1/appointment/note/new-count");
        }

        public ApiResult<AppointmentNotesModel> GetAppointmentNotes(int appointmentId, QueryModel queryModel)
        {
            // The appointment id goes in the path and the query model goes in q, so both select
            // the notes returned.
            return ExecuteRequest<AppointmentNotesModel>($"{BaseUrl}api/mobile/v1/appointment/{appointmentId}/note?q={JsonConvert.SerializeObject(queryModel)}");
        }

        public ApiResult SendAppointmentNote(SendNoteModel model)
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/appointment/note", HttpMethod.Post, model);
        }

        #endregion

        #region Expenses

        /// <summary>
        /// Takes its own query type rather than QueryModel, but serializes it into q the same way.
        /// </summary>
        public ApiResult<AppointmentsWithExpensesPagerDTO> GetAppointmentsWithExpenses(AppointmentsWithExpensesQueryModel queryModel)
        {
            return ExecuteRequest<AppointmentsWithExpensesPagerDTO>($"{BaseUrl}api/mobile/v2/appointment/expense?q={JsonConvert.SerializeObject(queryModel)}");
        }

        public ApiResult<AppointmentExpensesDTO> GetAppointmentExpenses(int appointmentId)
        {
            // The expense endpoints use api/web routes instead of the mobile ones used elsewhere.
            return ExecuteRequest<AppointmentExpensesDTO>($"{BaseUrl}api/web/appointment/expenses/{appointmentId}");
        }

        public ApiResult<AppointmentExpenseDetailsDTO> GetAppointmentExpenseDetails(int expenseId)
        {
            return ExecuteRequest<AppointmentExpenseDetailsDTO>($"{BaseUrl}api/web/appointment/expense/{expenseId}");
        }

        public ApiResult DeleteAppointmentExpense(int expenseId)
        {
            // Uses the same path as GetAppointmentExpenseDetails, so only HttpMethod.Delete
            // distinguishes removal from reading.
            return ExecuteRequest($"{BaseUrl}api/web/appointment/expense/{expenseId}", HttpMethod.Delete);
        }

        public ApiResult<AppointmentExpenseDetailsDTO> SaveAppointmentExpense(AppointmentSaveExpenseDTO dto)
        {
            return ExecuteRequest<AppointmentExpenseDetailsDTO>($"{BaseUrl}api/web/appointment/expense", HttpMethod.Post, dto);
        }

        public ApiResult<RestServiceBase.FileContentModel> GetAppointmentExpenseFile(int expenseId)
        {
            // Reads the receipt through ExecuteStreamRequest, returning the base class's
            // FileContentModel rather than a deserialized DTO. The same receipt path also serves
            // upload, as a Post with a file, and delete.
            return ExecuteStreamRequest($"{BaseUrl}api/web/appointment/expense-receipt/{expenseId}");
        }

        public ApiResult UploadAppointmentExpenseFile(int expenseId, string fileName, Stream file)
        {
            // Null body plus a FileContentModel, the same shape as the signature upload.
            return ExecuteRequest($"{BaseUrl}api/web/appointment/expense-receipt/{expenseId}", HttpMethod.Post, null, new FileContentModel(fileName, file));
        }

        public ApiResult DeleteAppointmentExpenseFile(int expenseId)
        {
            return ExecuteRequest($"{BaseUrl}api/web/appointment/expense-receipt/{expenseId}", HttpMethod.Delete);
        }
        #endregion

        #region Scheduled Call

        public ApiResult<TodayScheduledCallsModel> ScheduledCallGetTodayScheduledCalls()
        {
            return ExecuteRequest<TodayScheduledCallsModel>($"{BaseUrl}api/mobile/v1/scheduled-call/all-data");
        }

        public ApiResult<ScheduledQuantityModel> ScheduledCallGetQuantity()
        {
            return ExecuteRequest<ScheduledQuantityModel>($"{BaseUrl}api/mobile/v1/scheduled-call/quantity");
        }

        public ApiResult ScheduledCallJoin(int id)
        {
            // No HttpMethod argument is passed, so ExecuteRequest's default method applies. Join
            // carries the id in the path, while leave below sends nothing.
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/scheduled-call/join/{id}");
        }

        public ApiResult ScheduledCallLeave()
        {
            return ExecuteRequest($"{BaseUrl}api/mobile/v1/scheduled-call/leave");
        }

        #endregion

        #region Forms

        public ApiResult<FormApiModel> FormsGetPreCallForm(int companyAccountId)
        {
            return ExecuteRequest<FormApiModel>($"{BaseUrl}api/mobile/v1/forms/form/pre-call/{companyAccountId}");
        }

        #endregion

        #region Log

        public ApiResult<LogModel> LogSend(LogModel model)
        {
            // The posted model type is also the expected response type, and the same holds for
            // LogSendError.
            return ExecuteRequest<LogModel>($"{BaseUrl}api/mobile/v1/log", HttpMethod.Post, model);
        }

        public ApiResult<ClientLogModel> LogSendError(ClientLogModel model)
        {
            return ExecuteRequest<ClientLogModel>($"{BaseUrl}api/mobile/v1/client-log/error", HttpMethod.Post, model);
        }

        #endregion

        #region OneSignal

        public ApiResult<AddDeviceResponseModel> OneSignalAddDevice(AddDeviceRequestModel model)
        {
            // This is the push provider's address (a setting), not BaseUrl, yet it goes through the
            // same ExecuteRequest path, so the user's AuthorizationToken is still supplied to the
            // base class.
            var result = ExecuteRequest<AddDeviceResponseModel>($"{ApplicationSettings.PushProviderUrl}api/v1/players", HttpMethod.Post, model);

            // A null result and any status other than 200 OK, including other 2xx codes, both
            // become null. Callers must check for null instead of inspecting a failed ApiResult.
            if (result == null || result.HttpStatusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }

            return result;
        }

        #endregion

        #region Redial Info

        public ApiResult<RedialInfoModel> GetRedialInfo(int callId, int companyAccountId)
        {
            // Both ids become path segments, call id first and company account id second.
            return ExecuteRequest<RedialInfoModel>($"{BaseUrl}api/mobile/v1/call/redial-info/{callId}/{companyAccountId}");
        }

        #endregion

        #region Image

        public ApiResult<FileStorageInfoModel> GetImageStoreInfo()
        {
            // Another api/web route, returning the storage details as FileStorageInfoModel.
            return ExecuteRequest<FileStorageInfoModel>($"{BaseUrl}api/web/image/store-info");
        }

        #endregion

        #region Get File

        public ApiResult<RestServiceBase.FileContentModel> GetFile(string url)
        {
            // The url is used exactly as given, with no BaseUrl prefix, so it must already be a
            // complete address.
            return ExecuteStreamRequest(url);
        }

        #endregion

        #region Currency Settings

        public ApiResult<CurrencyModel> GetCurrencySettings()
        {
            return ExecuteRequest<CurrencyModel>($"{BaseUrl}api/web/company-account/currency-settings");
        }

        #endregion

        #region Distance Settings

        public ApiResult<DistanceModel> GetDistanceSettings()
        {
            // Like the currency settings above, this reads a company-account setting from an
            // api/web route.
            return ExecuteRequest<DistanceModel>($"{BaseUrl}api/web/company-account/distance-setting");
        }

        #endregion        

        #region Third Party Confirmation
        public ApiResult ConfirmThirdPartyParticipant(ThirdPartyParticipantConfirmModel model)
        {
            // Posts the confirmation model to a web call route on the same BaseUrl.
            return ExecuteRequest($"{BaseUrl}api/web/call/confirm-participant", HttpMethod.Post, model);
        }

        public ApiResult<ThirdPartyCallDTO> CreateCallJoinLink(int callId)
        {
            // A Post with no body, so the call id in the path alone decides the link returned as
            // ThirdPartyCallDTO.
            return ExecuteRequest<ThirdPartyCallDTO>($"{BaseUrl}api/web/call/call-join-link/{callId}", HttpMethod.Post);
        }
        #endregion

        #region oAuth

        public string GetGoogleSignInUrl(string endpoint)
        {
            // Only builds the address. The endpoint must end with '/', and the provider name and
            // isMobile flag are fixed in the query; the Microsoft variant below differs only in
            // provider.
            return $"{endpoint}api/web/account/oauth-signin?provider=google&isMobile=true";
        }

        public string GetMicrosoftSignInUrl(string endpoint)
        {
            return $"{endpoint}api/web/account/oauth-signin?provider=microsoft&isMobile=true";
        }

        /// <summary>
        /// Unlike the sign-in URLs above, this request goes to BaseUrl rather than to a passed-in
        /// endpoint.
        /// </summary>
        public ApiResult<InitialDataResponseModel> GetInitialData(InitialDataRequestModel model)
        {
            return ExecuteRequest<InitialDataResponseModel>($"{BaseUrl}api/web/account/signin-mobile-initialize", HttpMethod.Post, model);
        }
        #endregion
    }
}
