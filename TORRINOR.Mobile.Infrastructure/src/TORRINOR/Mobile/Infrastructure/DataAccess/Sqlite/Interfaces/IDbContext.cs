/*
 * Exposes a sqlite-net SQLiteConnection and runs database work through RunDbOperation, by default
 * inside a transaction.
 */
using System;
using System.Runtime.CompilerServices;
using SQLite;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces
{
    public interface IDbContext
    {
        SQLiteConnection Db { get; }

        /// <summary>
        /// When caller is omitted, CallerMemberName fills it with the name of the calling member at
        /// compile time.
        /// </summary>
        void RunDbOperation(Action action, bool inTransaction = true, [CallerMemberName]string caller = null);

        TRes RunDbOperation<TRes>(Func<TRes> func, bool inTransaction = true, [CallerMemberName]string caller = null);
    }
}
