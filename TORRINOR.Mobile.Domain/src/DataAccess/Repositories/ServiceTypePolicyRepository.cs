/*
 * Keeps CompanyPolicyModel entries in the in-memory store it inherits from MemoryRepository, keyed
 * by int ids, and exposes them through IServiceTypePolicyRepository. Each interface member is
 * implemented explicitly and forwards to the inherited member of the same name, so missing ids,
 * nulls and duplicates behave as the base class decides.
 */
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class ServiceTypePolicyRepository : MemoryRepository<CompanyPolicyModel>, IServiceTypePolicyRepository
    {
        #region Constructor

        /// <summary>
        /// Does no setup of its own; the base class's parameterless constructor prepares the store.
        /// </summary>
        public ServiceTypePolicyRepository()
        {

        }

        #region IRepository<int, CompanyPolicyModel> Members

        /// <summary>
        /// Within an explicit implementation, an unqualified call cannot bind to the interface
        /// member, so it reaches the inherited public method and does not recurse.
        /// </summary>
        IQueryable<CompanyPolicyModel> IRepository<int, CompanyPolicyModel>.Items()
        {
            return Items();
        }

        CompanyPolicyModel IRepository<int, CompanyPolicyModel>.GetById(int id)
        {
            return GetById(id);
        }

        CompanyPolicyModel IRepository<int, CompanyPolicyModel>.Get(ISpecification<CompanyPolicyModel> spec)
        {
            return Get(spec);
        }

        IEnumerable<CompanyPolicyModel> IRepository<int, CompanyPolicyModel>.GetAll(ISpecification<CompanyPolicyModel> spec)
        {
            return GetAll(spec);
        }

        void IRepository<int, CompanyPolicyModel>.Add(CompanyPolicyModel entity)
        {
            Add(entity);
        }

        void IRepository<int, CompanyPolicyModel>.Add(IEnumerable<CompanyPolicyModel> entities)
        {
            Add(entities);
        }

        void IRepository<int, CompanyPolicyModel>.Remove(CompanyPolicyModel entity)
        {
            Remove(entity);
        }

        /// <summary>
        /// Callers see the same effect on the store through the class or through the interface.
        /// </summary>
        void IRepository<int, CompanyPolicyModel>.Clear()
        {
            Clear();
        }
        #endregion

        #endregion

    }
}
