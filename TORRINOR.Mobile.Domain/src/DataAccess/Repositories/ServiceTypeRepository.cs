/*
 * Stores ServiceType records through CachedSqliteRepository and adds nothing beyond the
 * IServiceTypeRepository contract.
 */
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class ServiceTypeRepository : CachedSqliteRepository<ServiceType>, IServiceTypeRepository
    {
        #region Constructor
        /// <summary>
        /// The supplied IDbContext goes unchanged to the base class.
        /// </summary>
        public ServiceTypeRepository(IDbContext dbContext) : base(dbContext)
        {

        }

        #endregion

    }
}
