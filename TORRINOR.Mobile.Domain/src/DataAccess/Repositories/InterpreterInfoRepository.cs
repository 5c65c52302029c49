/*
 * Keeps interpreter info in memory with at most one record created on demand by GetOrCreate. The
 * first stored record is returned, or a default one is made and stored when the store is empty.
 * Each IRepository member is written explicitly and simply calls the MemoryRepository version, so
 * both access paths share one store.
 */
using System.Collections.Generic;

using System.Linq;

using TORRINOR.Mobile.Domain.Models.Account;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class InterpreterInfoRepository : MemoryRepository<InterpreterInfo>, IInterpreterInfoRepository
    {
        /// <summary>
        /// With several stored records this still returns only the first one Items() yields.
        /// </summary>
        public InterpreterInfo GetOrCreate()
        {
            var data = Items().FirstOrDefault();

            // When nothing is stored yet, the new default record is added before being returned so
            // later calls reuse it.
            if (data == null)
            {
                data = new InterpreterInfo();
                Add(data);
            }

            return data;
        }

        IQueryable<InterpreterInfo> IRepository<int, InterpreterInfo>.Items()
        {
            return base.Items();
        }

        InterpreterInfo IRepository<int, InterpreterInfo>.GetById(int id)
        {
            return base.GetById(id);
        }

        InterpreterInfo IRepository<int, InterpreterInfo>.Get(ISpecification<InterpreterInfo> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<InterpreterInfo> IRepository<int, InterpreterInfo>.GetAll(ISpecification<InterpreterInfo> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, InterpreterInfo>.Add(InterpreterInfo entity)
        {
            base.Add(entity);
        }

        void IRepository<int, InterpreterInfo>.Add(IEnumerable<InterpreterInfo> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, InterpreterInfo>.Remove(InterpreterInfo entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, InterpreterInfo>.Clear()
        {
            base.Clear();
        }
    }
}
