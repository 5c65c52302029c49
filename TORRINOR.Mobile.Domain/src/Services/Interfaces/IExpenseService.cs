/*
 * Contract for appointment expenses: a paged search of appointments filtered by ExpenseFilterEnum,
 * expense lists per appointment, expense details, save and delete, and upload, download and delete
 * of receipt files.
 */
using TORRINOR.Mobile.Domain.Api.Base;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Models.Expenses;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IExpenseService
    {
        /// <summary>
        /// expenseFilter is a flags value, so passing both members (3) covers appointments with and
        /// without expenses.
        /// </summary>
        Task<AppointmentsWithExpensesPagerDTO> GetAppointmentsWithExpenses(ExpenseFilterEnum expenseFilter, int pageSize, int pageIndex, string searchString);

        Task<AppointmentExpensesDTO> GetAppointmentExpenses(int appointmentId);

        Task<AppointmentExpenseDetailsDTO> GetAppointmentExpenseDetails(int expenseId);

        Task DeleteExpense(int expenseId);

        Task<AppointmentExpenseDetailsDTO> SaveExpense(AppointmentSaveExpenseDTO dto);

        /// <summary>
        /// Files download by expense id or by URL, and both overloads return
        /// RestServiceBase.FileContentModel.
        /// </summary>
        Task<RestServiceBase.FileContentModel> DownloadExpenseFile(int expenseId);

        Task<RestServiceBase.FileContentModel> DownloadExpenseFile(string url);

        Task DeleteExpenseFile(int expenseId);

        /// <summary>
        /// The upload reads the file from a local path.
        /// </summary>
        Task UploadExpenseFile(int expenseId, string localFilePath);
    }
}
