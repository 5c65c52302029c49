/*
 * Repository contract for expense category models keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface IExpenseCategoryRepository : IRepository<int, ExpenseCategoryModel>
    {
    }
}
