/*
 * Full record of a single appointment expense: who created it, its category, amount, distance and
 * round-trip data, receipt and billing flags.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    /// <summary>
    /// One expense in full; AutoCalculated expenses were made by the system, not a user.
    /// </summary>
    public class AppointmentExpenseDetailsDTO
    {
        public int Id { get; set; }
        public int AppointmentId { get; set; }
        public bool AutoCalculated { get; set; }
        public int? CreatedByUserAccountId { get; set; }
        public string CreatedByUserAccountFullName { get; set; }
        public string CreatedByUserAccountImageKey { get; set; }
        public string ReceiptImageKey { get; set; }
        public bool? RoundTrip { get; set; }
        public string Vendor { get; set; }
        public ExpenseCategoryDTO Category { get; set; }
        public int? DistanceRuleTypeId { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Nullable like RoundTrip and DistanceRuleTypeId, so the distance fields may be absent
        /// while Amount always holds a value.
        /// </summary>
        public decimal? Distance { get; set; }
        public string Note { get; set; }
        public bool HasReceipt { get; set; }
        public string Description { get; set; }
        public bool IsNotBillable { get; set; }
        public bool DistanceRuleConfigured { get; set; }
    }
}
