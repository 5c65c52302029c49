/*
 * Carries one appointment expense to the server to be saved. Id chooses between creating a new
 * expense (null) and updating an existing one; the other fields give the category, amount, receipt
 * and billing details.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    /// <summary>
    /// Creates an expense when Id is null, otherwise updates that expense.
    /// </summary>
    public class AppointmentSaveExpenseDTO
    {
        public int? Id { get; set; }
        public int AppointmentId { get; set; }
        public int InterpreterAccountId { get; set; }
        public int CategoryId { get; set; }
        public decimal Amount { get; set; }
        public string Note { get; set; }
        public bool HasReceipt { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
        public decimal? Distance { get; set; }
        public bool IsNotBillable { get; set; }
    }
}
