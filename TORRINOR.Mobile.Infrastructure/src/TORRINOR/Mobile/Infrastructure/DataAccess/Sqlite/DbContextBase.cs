/*
 * Base for a SQLite database context that opens one lazily created connection and runs work on it
 * under a lock. Init must run first because it fixes the file path that the connection reads when
 * it is first accessed. RunDbOperation serializes callers on the connection object and wraps work
 * in a transaction unless one is already open.
 */
using System;
using Autofac;
using System.IO;
using SQLite;
using System.Runtime.CompilerServices;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite
{
    public abstract class DbContextBase : IDbContext
    {
        private readonly IDirectoryProvider _directoryProvider;
        private readonly string _dbName;
        private SQLiteConnection _db;
        private string _dbPath;

        public abstract void DoPreDbbSync();
        public abstract void CreateTables();
        public abstract void DoPostDbbSync();

        public object Locker => Db;

        public SQLiteConnection Db => _db ?? (_db = CreateConnection());
        
        protected DbContextBase(IDirectoryProvider directoryProvider, string dbName)
        {
            _directoryProvider = directoryProvider;
            _dbName = dbName;
        }
        
        public void Init()
        {
            // For dbName "app" this gives app.db3 under DataRootDirectory; the path is set before
            // the setup steps so any step that touches Db opens this file.
            _dbPath = Path.Combine(_directoryProvider.DataRootDirectory, _dbName + ".db3");

            var dbInfo = new FileInfo(_dbPath);
            if (dbInfo.Directory.Exists == false)
            {
                dbInfo.Directory.Create();
            }
            
            DoPreDbbSync();
            CreateTables();
            DoPostDbbSync();
        }
        
        public void RunDbOperation(Action action, bool inTransaction = true, [CallerMemberName] string caller = null)
        {
            try
            {
                System.Threading.Monitor.Enter(Locker);
                // If a transaction is already open, for example in a nested call on the same
                // thread (Monitor allows re-entry), the action runs inside it instead of starting
                // another.
                if (inTransaction && !Db.IsInTransaction)
                {
                    Db.RunInTransaction(action);
                }
                else
                {
                    action();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                System.Threading.Monitor.Exit(Locker);
            }
        }

        public TRes RunDbOperation<TRes>(Func<TRes> func, bool inTransaction = true, [CallerMemberName] string caller = null)
        {
            TRes res = default(TRes);
            // The result is captured in a closure; if func throws, the exception propagates and no
            // value is returned.
            RunDbOperation(() => { res = func(); }, inTransaction, caller);
            return res;
        }

        SQLiteConnection CreateConnection()
        {
            var conn = new SQLiteConnection(_dbPath, SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite, true);
            // A locked database is retried for up to one second before the call fails as busy.
            conn.BusyTimeout = TimeSpan.FromSeconds(1);
            return conn;
        }
    }
}
