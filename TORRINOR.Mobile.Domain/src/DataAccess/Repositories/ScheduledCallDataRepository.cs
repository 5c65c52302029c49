/*
 * Keeps scheduled call data in memory with one shared record obtained through GetOrCreate. That
 * method reads the first stored record and, if the store is empty, creates a default one and adds
 * it before handing it back. The explicit IRepository members forward unchanged to
 * MemoryRepository, so interface callers see the record GetOrCreate adds.
 */
using System.Collections.Generic;

using System.Linq;

using TORRINOR.Mobile.Domain.Models.ScheduledCall;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class ScheduledCallDataRepository : MemoryRepository<ScheduledCallData>, IScheduledCallDataRepository
    {
        /// <summary>
        /// Callers get the first record Items() yields; any other stored records are left untouched
        /// here.
        /// </summary>
        public ScheduledCallData GetOrCreate()
        {
            var data = Items().FirstOrDefault();

            // An empty store yields null, so a fresh default record is stored and returned,
            // letting later calls share it rather than build another.
            if (data == null)
            {
                data = new ScheduledCallData();
                Add(data);
            }

            return data;
        }

        IQueryable<ScheduledCallData> IRepository<int, ScheduledCallData>.Items()
        {
            return base.Items();
        }

        ScheduledCallData IRepository<int, ScheduledCallData>.GetById(int id)
        {
            return base.GetById(id);
        }

        ScheduledCallData IRepository<int, ScheduledCallData>.Get(ISpecification<ScheduledCallData> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<ScheduledCallData> IRepository<int, ScheduledCallData>.GetAll(ISpecification<ScheduledCallData> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, ScheduledCallData>.Add(ScheduledCallData entity)
        {
            base.Add(entity);
        }

        void IRepository<int, ScheduledCallData>.Add(IEnumerable<ScheduledCallData> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, ScheduledCallData>.Remove(ScheduledCallData entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, ScheduledCallData>.Clear()
        {
            base.Clear();
        }
    }
}
