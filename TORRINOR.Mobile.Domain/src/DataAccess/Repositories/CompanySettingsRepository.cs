/*
 * Keeps company settings records in memory and hands out one settings object on demand.
 * GetOrCreate returns the first stored record or stores a new default one, and the currency lookup
 * goes through it, so asking for currency also ensures a settings record exists. Each IRepository
 * member is implemented explicitly and forwards to the MemoryRepository method of the same name,
 * so calls through the interface and calls on the class use the same store.
 */
using System.Linq;


using System.Collections.Generic;


using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Models.CompanySettings;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class CompanySettingsRepository: MemoryRepository<CompanySettingsModel>, ICompanySettingsRepository
    {
        /// <summary>
        /// Returns the first record that Items() yields; if several are stored, the others are
        /// never returned here.
        /// </summary>
        public CompanySettingsModel GetOrCreate()
        {
            var data = Items().FirstOrDefault();

            // An empty store gives null here, so a default model is created and added, letting a
            // later call find it instead of making another.
            if (data == null)
            {
                data = new CompanySettingsModel();
                Add(data);
            }

            return data;
        }

        /// <summary>
        /// Goes through GetOrCreate rather than a plain lookup, so an empty store gains a default
        /// settings record before its Currency is read.
        /// </summary>
        public CurrencyModel GetOrCreateCurrencySettings()
        {
            return GetOrCreate().Currency;
        }

        IQueryable<CompanySettingsModel> IRepository<int, CompanySettingsModel>.Items()
        {
            return base.Items();
        }

        CompanySettingsModel IRepository<int, CompanySettingsModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        CompanySettingsModel IRepository<int, CompanySettingsModel>.Get(ISpecification<CompanySettingsModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<CompanySettingsModel> IRepository<int, CompanySettingsModel>.GetAll(ISpecification<CompanySettingsModel> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, CompanySettingsModel>.Add(CompanySettingsModel entity)
        {
            base.Add(entity);
        }

        void IRepository<int, CompanySettingsModel>.Add(IEnumerable<CompanySettingsModel> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, CompanySettingsModel>.Remove(CompanySettingsModel entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, CompanySettingsModel>.Clear()
        {
            base.Clear();
        }
    }
}
