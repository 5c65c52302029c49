/*
 * Provides Language records through CachedSqliteRepository, which receives the database context
 * from the constructor.
 */
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Models;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class LanguageRepository : CachedSqliteRepository<Language>, ILanguageRepository
    {
        public LanguageRepository(TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces.IDbContext dbContext)
            : base(dbContext)
        {
        }
    }
}
