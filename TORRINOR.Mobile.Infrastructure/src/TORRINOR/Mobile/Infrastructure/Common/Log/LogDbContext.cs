using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite;

namespace TORRINOR.Mobile.Infrastructure.Common.Log
{
    /// <summary>
    /// Local SQLite store named "log", holding the ApplicationLog table apart from the app data.
    /// </summary>
    public class LogDbContext : DbContextBase
    {
        public LogDbContext(IDirectoryProvider directoryProvider)
            : base(directoryProvider, "log")
        {
        }

        public override void DoPreDbbSync()
        {
        }

        public override void CreateTables()
        {
            Db.CreateTable<ApplicationLog>();
        }

        public override void DoPostDbbSync()
        {
        }
    }
}
