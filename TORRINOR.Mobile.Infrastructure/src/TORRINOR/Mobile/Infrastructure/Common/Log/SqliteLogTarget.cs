/*
 * NLog target that stores each log event as a row in the ApplicationLog table through a shared
 * DbContextBase, and can read back or delete the stored rows. Every database call holds the
 * context's Locker, which serializes it with any other code that locks the same context.
 */
using NLog;
using NLog.Targets;
using System;
using System.Collections.Generic;
using System.Text;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite;
using SQLite;


namespace TORRINOR.Mobile.Infrastructure.Common.Log
{    
    public class SqliteLogTarget : Target, ILogStoreTarget
    {
        #region Public methods
        public SqliteLogTarget(DbContextBase dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Deletes rows older than three hours by local time; run at 15:00, it removes rows stamped
        /// before 12:00.
        /// </summary>
        public void RemoveObsoleteLogs()
        {
            lock (_dbContext.Locker)
            {
                _dbContext.Db.Execute("DELETE FROM ApplicationLog WHERE TimeStamp < ?", DateTime.Now.AddHours(-3));
            }
        }

        public void RemoveLogs()
        {
            lock (_dbContext.Locker)
            {
                _dbContext.Db.Execute("DELETE FROM ApplicationLog");
            }
        }

        public List<ApplicationLog> GetLogs()
        {
            lock (_dbContext.Locker)
            {
                return _dbContext.RunDbOperation(() =>
                {
                    return _dbContext.Db.Table<ApplicationLog>().ToList();
                });
            };
        }

        /// <summary>
        /// Produces one line per stored row, in the order the table query returns them, using
        /// ApplicationLog.ToString.
        /// </summary>
        public string GetLogMessages()
        {
            var builder = new StringBuilder();
            var logs = GetLogs();
            foreach(var log in logs)
            {
                builder.AppendLine(log.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// NLog calls this for each event that passes the logging rules; an event without an
        /// exception stores an empty string in ExceptionInfo.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            lock (_dbContext.Locker)
            {
                _dbContext.Db.Execute("INSERT INTO ApplicationLog (TimeStamp, Level, Logger, Message, ExceptionInfo) VALUES (?, ?, ?, ?, ?)",
                    logEvent.TimeStamp,
                    logEvent.Level.Name,
                    logEvent.LoggerName,
                    logEvent.FormattedMessage,
                    logEvent.Exception == null ? string.Empty : logEvent.Exception.ToString());
            }
        }

        #endregion

        #region Private methods

        private readonly DbContextBase _dbContext;

        #endregion
    }
}
