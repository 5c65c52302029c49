/*
 * Holds an immutable copy of one expense category taken from its DTO, keyed by Id through
 * IEntity<int>, and ExpenseModel resolves categories to this type.
 */
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Expenses
{
    public class ExpenseCategoryModel : IEntity<int>
    {
        public int Id { get; }
        public string Name { get; }
        public bool Enabled { get; }
        /// <summary>
        /// Nullable, so a category can come without any priority value.
        /// </summary>
        public int? Priority { get; }
        public bool DistanceCalculated { get; }

        public ExpenseCategoryModel(ExpenseCategoryDTO dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            Enabled = dto.Enabled;
            Priority = dto.Priority;
            DistanceCalculated = dto.DistanceCalculated;
        }
    }
}
