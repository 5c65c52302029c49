/*
 * One expense category, with an enabled flag, an optional priority and a DistanceCalculated flag.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Expenses
{
    public class ExpenseCategoryDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public int? Priority { get; set; }
        public bool DistanceCalculated { get; set; }
    }
}
