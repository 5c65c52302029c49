/*
 * Expense list for one appointment. It has a header with the account id, edit permission and
 * distance settings, and a summary row per expense that names its category only by id.
 */
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    /// <summary>
    /// The expenses of one appointment and whether the user may edit them.
    /// </summary>
    public class AppointmentExpensesDTO
    {
        /// <summary>
        /// A long here, while the other models in this set carry AccountUniqueId as a string.
        /// </summary>
        public long AccountUniqueId { get; set; }
        public bool CanEditExpenses { get; set; }
        public bool DistanceRuleConfigured { get; set; }
        public decimal? InterpreterDistance { get; set; }
        public List<AppointmentExpenseDTO> Expenses { get; set; }
    }

    public class AppointmentExpenseDTO
    {
        public int Id { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Only the category id, where the details model embeds a full ExpenseCategoryDTO.
        /// </summary>
        public int CategoryId { get; set; }
        public decimal Amount { get; set; }
        public decimal? Distance { get; set; }
        public string Vendor { get; set; }
        public string Note { get; set; }
        public int? CreatedByUserAccountId { get; set; }
        public string CreatedByUserAccountFullName { get; set; }
        public string CreatedByUserAccountImageKey { get; set; }
        public string ReceiptImageKey { get; set; }
    }
}
