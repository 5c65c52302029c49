/*
 * Paged result of appointments that have expenses. The pager adds nothing to
 * QueryResponseModelBase, and each row carries the appointment's time, company, expense count and
 * total amount.
 */
using System;

namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    public class AppointmentsWithExpensesPagerDTO : QueryResponseModelBase<AppointmentWithExpensesDTO>
    {
    }

    /// <summary>
    /// One appointment row of the expenses list, with its expense total.
    /// </summary>
    public class AppointmentWithExpensesDTO
    {
        public int AppointmentId { get; set; }
        public string AccountUniqueId { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan Duration { get; set; }
        public string CompanyName { get; set; }
        public decimal TotalAmount { get; set; }
        public int ExpensesCount { get; set; }
        public string CompanyImageKey { get; set; }
    }
}
