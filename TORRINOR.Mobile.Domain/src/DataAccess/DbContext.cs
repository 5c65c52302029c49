/*
 * Sets up the app's SQLite database. The base class is given the directory provider and the name
 * "database". CreateTables registers the AppInfo, User, Language and ServiceType tables. The
 * pre-sync and post-sync hooks are left empty.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite;
namespace TORRINOR.Mobile.Domain.DataAccess
{
    public class DbContext : DbContextBase
    {
        public DbContext(IDirectoryProvider directoryProvider)
            : base(directoryProvider, "database")
        {
        }

        public override void DoPreDbbSync()
        {
        }

        public override void CreateTables()
        {
            Db.CreateTable<AppInfo>();
            Db.CreateTable<User>();
            Db.CreateTable<Language>();
            Db.CreateTable<ServiceType>();
        }

        public override void DoPostDbbSync()
        {
        }
    }
}
