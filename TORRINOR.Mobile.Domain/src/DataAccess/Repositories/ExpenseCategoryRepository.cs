/*
 * Stores expense category models in memory and exposes them as IExpenseCategoryRepository. It adds
 * no behaviour of its own: each IRepository member is implemented explicitly and only forwards to
 * the base method of the same name, so the interface and the class share one set of items.
 */
using System.Collections.Generic;

using System.Linq;

using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Models.Expenses;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class ExpenseCategoryRepository : MemoryRepository<ExpenseCategoryModel>, IExpenseCategoryRepository
    {
        /// <summary>
        /// Returns the base query as is, leaving any filtering or ordering to the caller.
        /// </summary>
        IQueryable<ExpenseCategoryModel> IRepository<int, ExpenseCategoryModel>.Items()
        {
            return base.Items();
        }

        ExpenseCategoryModel IRepository<int, ExpenseCategoryModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        ExpenseCategoryModel IRepository<int, ExpenseCategoryModel>.Get(ISpecification<ExpenseCategoryModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<ExpenseCategoryModel> IRepository<int, ExpenseCategoryModel>.GetAll(ISpecification<ExpenseCategoryModel> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, ExpenseCategoryModel>.Add(ExpenseCategoryModel entity)
        {
            base.Add(entity);
        }

        /// <summary>
        /// The sequence overload forwards the whole collection in one call; null or duplicate
        /// handling is whatever the base does.
        /// </summary>
        void IRepository<int, ExpenseCategoryModel>.Add(IEnumerable<ExpenseCategoryModel> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, ExpenseCategoryModel>.Remove(ExpenseCategoryModel entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, ExpenseCategoryModel>.Clear()
        {
            base.Clear();
        }
    }
}
