/*
 * Exposes the app's expense operations for appointments as tasks that wrap a synchronous REST
 * client. Every public method follows one pattern: it starts work with Task.Factory.StartNew,
 * returns early when the user service reports no signed-in user, makes one blocking REST call, and
 * hands the ApiResult to the model processor. Methods that return data give back apiModel.Data
 * only when Process returns true, and null otherwise. Callers must therefore treat null as meaning
 * either "not signed in" or "request not accepted". The delete and upload methods discard the
 * Process result.
 */
using static TORRINOR.Mobile.Domain.Api.Base.RestServiceBase;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System.IO;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services
{
    public class ExpenseService : IExpenseService
    {
        /// <summary>
        /// Decides whether an ApiResult counts as success, and its boolean gates every Data return
        /// below.
        /// </summary>
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public ExpenseService(
            IApiModelProcessor apiModelProcessor,
            IUserService userService,
            IRestService restService)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
        }

        /// <summary>
        /// Fetches one page of appointments filtered by expense state. Sorting is fixed to
        /// descending with no SortBy column, so the caller supplies only the filter, page size,
        /// page index and search text.
        /// </summary>
        public Task<AppointmentsWithExpensesPagerDTO> GetAppointmentsWithExpenses(Models.Expenses.ExpenseFilterEnum expenseFilter, int pageSize, int pageIndex, string searchString)
        {
            return Task.Factory.StartNew(() =>
            {
                // Checked inside the task rather than before it is started, so the sign-in state
                // is read when the task actually runs.
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<AppointmentsWithExpensesPagerDTO> apiModel = this._restService.GetAppointmentsWithExpenses(new AppointmentsWithExpensesQueryModel()
                {
                    Expenses = expenseFilter,
                    PageSize = pageSize,
                    PageIndex = pageIndex,
                    SortBy = null,
                    SearchString = searchString,
                    SortDirection = SortDirectionEnum.Descending
                });
                // When Process returns false, Data is not read, even if the result holds
                // something.
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        /// <summary>
        /// Loads the expenses of one appointment by its id, or null when signed out or when the
        /// response is not accepted.
        /// </summary>
        public Task<AppointmentExpensesDTO> GetAppointmentExpenses(int appointmentId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<AppointmentExpensesDTO> apiModel = this._restService.GetAppointmentExpenses(appointmentId);
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task<AppointmentExpenseDetailsDTO> GetAppointmentExpenseDetails(int expenseId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<AppointmentExpenseDetailsDTO> apiModel = this._restService.GetAppointmentExpenseDetails(expenseId);
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        /// <summary>
        /// The returned task carries no outcome, so being signed out and a delete the server
        /// refused finish the same way as a successful delete.
        /// </summary>
        public Task DeleteExpense(int expenseId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return;
                }

                ApiResult apiModel = this._restService.DeleteAppointmentExpense(expenseId);
                this._apiModelProcessor.Process(apiModel);
            });
        }

        /// <summary>
        /// Sends the expense and returns the details the server gives back after saving, or null.
        /// </summary>
        public Task<AppointmentExpenseDetailsDTO> SaveExpense(AppointmentSaveExpenseDTO dto)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<AppointmentExpenseDetailsDTO> apiModel = this._restService.SaveAppointmentExpense(dto);
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        /// <summary>
        /// Fetches an expense's attachment by expense id. The overload below fetches any file by
        /// URL through the generic GetFile call.
        /// </summary>
        public Task<FileContentModel> DownloadExpenseFile(int expenseId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<FileContentModel> apiModel = this._restService.GetAppointmentExpenseFile(expenseId);
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task<FileContentModel> DownloadExpenseFile(string url)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<FileContentModel> apiModel = this._restService.GetFile(url);
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task DeleteExpenseFile(int expenseId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return;
                }

                ApiResult apiModel = this._restService.DeleteAppointmentExpenseFile(expenseId);
                this._apiModelProcessor.Process(apiModel);
            });
        }

        public Task UploadExpenseFile(int expenseId, string localFilePath)
        {
            return Task.Factory.StartNew(() =>
            {
                // A missing local file ends the task quietly with no REST call, the same as being
                // signed out.
                if (!_userService.IsAuthenticated || !File.Exists(localFilePath)) return;

                // The stream is disposed when the using block ends, so the upload call must finish
                // reading it before it returns.
                using (FileStream fileStream = File.OpenRead(localFilePath))
                {
                    ApiResult apiModel = this._restService.UploadAppointmentExpenseFile(expenseId, fileStream.Name, fileStream);
                    this._apiModelProcessor.Process(apiModel);
                }
            });
        }
    }
}
