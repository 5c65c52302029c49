/*
 * Holds quick dial info models in memory behind IQuickDialInfoRepository. Every IRepository member
 * is an explicit implementation that only calls the MemoryRepository method of the same name, so
 * interface callers and class callers read and change the same stored items.
 */
using System.Collections.Generic;

using System.Linq;

using TORRINOR.Mobile.Domain.Models.QuickDial;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class QuickDialInfoRepository : MemoryRepository<QuickDialInfoModel>, IQuickDialInfoRepository
    {
        /// <summary>
        /// The base query is returned as is, with no filter applied here.
        /// </summary>
        IQueryable<QuickDialInfoModel> IRepository<int, QuickDialInfoModel>.Items()
        {
            return base.Items();
        }

        QuickDialInfoModel IRepository<int, QuickDialInfoModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        QuickDialInfoModel IRepository<int, QuickDialInfoModel>.Get(ISpecification<QuickDialInfoModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<QuickDialInfoModel> IRepository<int, QuickDialInfoModel>.GetAll(ISpecification<QuickDialInfoModel> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, QuickDialInfoModel>.Add(QuickDialInfoModel entity)
        {
            base.Add(entity);
        }

        void IRepository<int, QuickDialInfoModel>.Add(IEnumerable<QuickDialInfoModel> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, QuickDialInfoModel>.Remove(QuickDialInfoModel entity)
        {
            base.Remove(entity);
        }

        /// <summary>
        /// Clear forwards directly, emptying whatever the base store holds for this model type.
        /// </summary>
        void IRepository<int, QuickDialInfoModel>.Clear()
        {
            base.Clear();
        }
    }
}
