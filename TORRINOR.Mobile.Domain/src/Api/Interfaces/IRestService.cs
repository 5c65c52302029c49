/*
 * Declares the synchronous calls the app makes against the API, grouped into feature regions. Most
 * members return an ApiResult, generic when typed data comes back, so each result carries a status
 * and an error dictionary. A few URL members return bare strings instead. Downloads return
 * RestServiceBase.FileContentModel, while uploads take a file name and a Stream.
 */
using System.Collections.Generic;
using System.IO;
using TORRINOR.Mobile.Domain.Api.Base;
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
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;

namespace TORRINOR.Mobile.Domain.Api.Interfaces
{
    public interface IRestService
    {
        #region Account

        /// <summary>
        /// Takes the server address as a parameter, as AccountResetPassword does, while other
        /// members take none.
        /// </summary>
        ApiResult<SignInResponseModel> AccountSignIn(string serverUrl, SignInRequestModel model);

        ApiResult AccountSignOut(SignOutRequestModel model);

        ApiResult AccountResetPassword(string serverUrl, ForgotPasswordModel model);

        /// <summary>
        /// Keyed by a company account id rather than by a request model.
        /// </summary>
        ApiResult<List<LanguagePolicyModel>> AccountGetLanguagePolicy(int companyAccountId);

        ApiResult<CompanyListPoliciesDTO> AccountGetCompanyPolicies(ListPolicyTypeEnum listPolicyType);

        #endregion

        #region Multi-Account

        ApiResult<AccountsModel> MultiAccountGetAccounts();

        #endregion

        #region Profile

        ApiResult<ProfileModel> ProfileGetProfile();

        ApiResult<ProfileModel> ProfileUpdateProfile(ProfileModel model);

        /// <summary>
        /// Sends a single enum value as the request model, just as the two bool setters below send
        /// one flag.
        /// </summary>
        ApiResult ProfileSetDeviceType(DeviceTypeEnum model);

        ApiResult ProfileSetDirectGsm(bool model);

        ApiResult ProfileSetPushNotificationsEnabled(bool model);

        ApiResult<InterpreterInfoModelMobile> ProfileGetInterpreterInfo();

        #endregion

        #region Dictionary

        ApiResult<DictionariesModel> DictionaryGetDictionaries();

        #endregion

        #region Routing

        ApiResult<QuickDialSettingsDTO> RoutingGetSettings();

        #endregion

        #region CALL

        ApiResult<CallsResponseModel> CallGetCalls();

        ApiResult<CallDTO> CallGetCall(int callId);

        ApiResult CallRate(CallRateRequestModel model);

        ApiResult CallDismissRating(int callId);

        #endregion

        #region Push Notifications

        ApiResult PushUpdateDeviceKeyForPushNotifications(PushIdModel model);

        #endregion

        #region Heartbeat

        ApiResult HeartbeatOnline();

        #endregion

        #region Compatibility

        ApiResult<CompatibilityResponseModel> GetCompatibility(CompatibilityRequestModel model);

        #endregion

        #region Appointments

        ApiResult<AppointmentsModel> AppointmentGetAppointments();

        ApiResult<AppointmentInfoModel> AppointmentGetAppointment(int appointmentId);

        ApiResult AppointmentAction(AppointmentActionModel model);

        ApiResult AppointmentCancelScheduledParticipation(AppointmentCancelModel model);

        ApiResult AppointmentCancel(AppointmentCancelModel model);

        /// <summary>
        /// Paged: a QueryModel goes in and an AppointmentsPagerModel comes out, as with past
        /// appointments below.
        /// </summary>
        ApiResult<AppointmentsPagerModel> AppointmentGetActionRequiredAppointments(QueryModel queryModel);

        ApiResult<AppointmentsPagerModel> AppointmentGetPastAppointments(QueryModel queryModel);

        ApiResult AppointmentConfirmTimes(AppointmentConfirmTimesModel model);

        /// <summary>
        /// userAccountId is nullable. The upload takes a raw name and Stream rather than a
        /// FileContentModel.
        /// </summary>
        ApiResult AppointmentUploadSignature(int appointmentId, int? userAccountId, string fileName, Stream file);

        /// <summary>
        /// Returns a string, not an ApiResult, so no status or errors come with it.
        /// </summary>
        string AppointmentGetSignatureUrl(int appointmentSignatureId);

        #endregion Appointments

        #region Note

        ApiResult<AllNotesModel> GetAllNotes(QueryModel queryModel);

        ApiResult<NewNotesCountModel> GetNewNotesCount();

        ApiResult<AppointmentNotesModel> GetAppointmentNotes(int appointmentId, QueryModel queryModel);

        ApiResult SendAppointmentNote(SendNoteModel model);

        #endregion Note

        #region Expense

        ApiResult<AppointmentsWithExpensesPagerDTO> GetAppointmentsWithExpenses(
            AppointmentsWithExpensesQueryModel queryModel);

        ApiResult<AppointmentExpensesDTO> GetAppointmentExpenses(int appointmentId);

        ApiResult<AppointmentExpenseDetailsDTO> GetAppointmentExpenseDetails(int expenseId);

        ApiResult DeleteAppointmentExpense(int expenseId);

        ApiResult<AppointmentExpenseDetailsDTO> SaveAppointmentExpense(AppointmentSaveExpenseDTO dto);

        /// <summary>
        /// Dispose the returned FileContentModel to close its stream; the same applies to GetFile.
        /// </summary>
        ApiResult<RestServiceBase.FileContentModel> GetAppointmentExpenseFile(int expenseId);

        ApiResult UploadAppointmentExpenseFile(int expenseId, string fileName, Stream file);

        ApiResult DeleteAppointmentExpenseFile(int expenseId);

        #endregion Expense

        #region Scheduled Calls

        ApiResult<TodayScheduledCallsModel> ScheduledCallGetTodayScheduledCalls();
        ApiResult<ScheduledQuantityModel> ScheduledCallGetQuantity();
        ApiResult ScheduledCallJoin(int id);
        ApiResult ScheduledCallLeave();

        #endregion Scheduled Calls

        #region Forms

        ApiResult<FormApiModel> FormsGetPreCallForm(int companyAccountId);

        #endregion

        #region Log

        /// <summary>
        /// Both log calls return the same model type they take as input.
        /// </summary>
        ApiResult<LogModel> LogSend(LogModel model);

        ApiResult<ClientLogModel> LogSendError(ClientLogModel model);

        #endregion

        #region One Signal

        ApiResult<AddDeviceResponseModel> OneSignalAddDevice(AddDeviceRequestModel model);

        #endregion

        #region Call

        ApiResult<RedialInfoModel> GetRedialInfo(int callId, int companyAccountId);

        #endregion

        #region Web-Chat-Attachments

        ApiResult<FileStorageInfoModel> GetImageStoreInfo();

        /// <summary>
        /// Takes a full URL rather than an id.
        /// </summary>
        ApiResult<RestServiceBase.FileContentModel> GetFile(string url);

        #endregion

        #region CompanySettings

        ApiResult<CurrencyModel> GetCurrencySettings();

        ApiResult<DistanceModel> GetDistanceSettings();

        #endregion

        #region ThirdPartyCalls

        ApiResult ConfirmThirdPartyParticipant(ThirdPartyParticipantConfirmModel model);

        ApiResult<ThirdPartyCallDTO> CreateCallJoinLink(int callId);

        #endregion

        #region Multi-Factor Authentication

        /// <summary>
        /// These two take an endpoint string and return a plain string, with no ApiResult wrapping.
        /// </summary>
        string GetGoogleSignInUrl(string endpoint);
        string GetMicrosoftSignInUrl(string endpoint);

        #endregion

        /// <summary>
        /// Sits outside any region; it takes a request model and returns typed initial data.
        /// </summary>
        ApiResult<InitialDataResponseModel> GetInitialData(InitialDataRequestModel model);
    }
}
