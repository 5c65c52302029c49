using TORRINOR.Mobile.Domain.Models.Expenses;

namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    /// <summary>
    /// List query that also picks appointments with or without expenses.
    /// </summary>
    public class AppointmentsWithExpensesQueryModel : QueryModel
    {
        public ExpenseFilterEnum Expenses { get; set; }
    }
}
