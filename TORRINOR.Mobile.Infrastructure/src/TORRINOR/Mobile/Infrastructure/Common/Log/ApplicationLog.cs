using System;
using SQLite;

namespace TORRINOR.Mobile.Infrastructure.Common.Log
{
    /// <summary>
    /// One stored log event, a row of the ApplicationLog table that SqliteLogTarget writes.
    /// </summary>
    public class ApplicationLog
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Level { get; set; }
        public string Logger { get; set; }
        public string Message { get; set; }
        public string ExceptionInfo { get; set; }

        public override string ToString()
        {
            return $"{TimeStamp:yyyy-MM-dd HH:mm:ss.fff} [{Level}] {Message} {ExceptionInfo}".TrimEnd();
        }
    }
}
