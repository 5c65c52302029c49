/*
 * Holds language policy models in memory behind ILanguagePolicyRepository without extra logic.
 * Every IRepository member is an explicit implementation that hands the call to the
 * MemoryRepository method of the same name, so reads and changes made through the interface land
 * in the same store as calls on the class.
 */
using System.Linq;

using System.Collections.Generic;


using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Api.Models.Account;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class LanguagePolicyRepository : MemoryRepository<LanguagePolicyModel>, ILanguagePolicyRepository
    {
        /// <summary>
        /// Passes back the base query untouched; callers build any filter on top of it.
        /// </summary>
        IQueryable<LanguagePolicyModel> IRepository<int, LanguagePolicyModel>.Items()
        {
            return base.Items();
        }

        LanguagePolicyModel IRepository<int, LanguagePolicyModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        LanguagePolicyModel IRepository<int, LanguagePolicyModel>.Get(ISpecification<LanguagePolicyModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<LanguagePolicyModel> IRepository<int, LanguagePolicyModel>.GetAll(ISpecification<LanguagePolicyModel> spec)
        {
            return base.GetAll(spec);
        }

        /// <summary>
        /// Single-item and sequence Add both forward directly, with no checks here for null or
        /// repeated entries.
        /// </summary>
        void IRepository<int, LanguagePolicyModel>.Add(LanguagePolicyModel entity)
        {
            base.Add(entity);
        }

        void IRepository<int, LanguagePolicyModel>.Add(IEnumerable<LanguagePolicyModel> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, LanguagePolicyModel>.Remove(LanguagePolicyModel entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, LanguagePolicyModel>.Clear()
        {
            base.Clear();
        }
    }
}
