/*
 * Keeps membership models in memory and exposes them as IMembershipRepository. No logic is added:
 * each IRepository member is implemented explicitly and forwards to the base method with the same
 * name, so the interface and the class work on one set of items.
 */
using System.Collections.Generic;

using System.Linq;

using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Models.Membership;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class MembershipRepository : MemoryRepository<MembershipModel>, IMembershipRepository
    {
        /// <summary>
        /// Hands back the base query unchanged, so filtering and ordering stay with the caller.
        /// </summary>
        IQueryable<MembershipModel> IRepository<int, MembershipModel>.Items()
        {
            return base.Items();
        }

        MembershipModel IRepository<int, MembershipModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        MembershipModel IRepository<int, MembershipModel>.Get(ISpecification<MembershipModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<MembershipModel> IRepository<int, MembershipModel>.GetAll(ISpecification<MembershipModel> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, MembershipModel>.Add(MembershipModel entity)
        {
            base.Add(entity);
        }

        void IRepository<int, MembershipModel>.Add(IEnumerable<MembershipModel> entities)
        {
            base.Add(entities);
        }

        /// <summary>
        /// Removal goes straight to the base; what happens for an item not stored depends on it.
        /// </summary>
        void IRepository<int, MembershipModel>.Remove(MembershipModel entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, MembershipModel>.Clear()
        {
            base.Clear();
        }
    }
}
