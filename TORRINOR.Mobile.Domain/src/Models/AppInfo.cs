/*
 * Stores app and device settings in the SQLite table AppInfo, with an auto-increment primary key
 * in column ID. It keeps the device id, base URL, push and OneSignal identifiers, the version and
 * build, the skin and the last call id. Properties marked Ignore live only in memory and are not
 * stored.
 */
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Entities;
using SQLite;

namespace TORRINOR.Mobile.Domain.Models
{
    [Table( "AppInfo" )]
    public class AppInfo : EntityBase, IAppInfo
    {
        [PrimaryKey, AutoIncrement, Column( "ID" )]
        public override int Id { get; set; }

        [MaxLength( 40 )]
        public string DeviceID { get; set; }

        [MaxLength( 1000 )]
        public string BaseUrl { get; set; }

        [Ignore]
        public string SignalRConnectionId { get; set; }

        [MaxLength( 1000 )]
        public string PushNotificationId { get; set; }

        [MaxLength( 1000 )]
        public string RegularPushNotificationId { get; set; }

        [MaxLength( 1000 )]
        public string OneSignalPlayerId { get; set; }

        [MaxLength( 1000 )]
        public string RegularNotificationOneSignalPlayerId { get; set; }

        [MaxLength( 100 )]
        public string AppVersion { get; set; }

        [MaxLength( 100 )]
        public string AppBuild { get; set; }

        public int SkinId { get; set; }

        public string SkinName { get; set; }

        /// <summary>
        /// SQLite ignores this flag, so it is false on every record freshly read from the table.
        /// </summary>
        [Ignore]
        public bool IsAppCompatibilityChecked { get; set; }

        [Ignore]
        public bool IsNotificationPermissionWarningShown { get; set; }

        /// <summary>
        /// Unlike the ignored IsNotificationPermissionWarningShown above, this opt-out is a stored
        /// column and lasts across loads.
        /// </summary>
        public bool DontShowNotificationPermissionWarning { get; set; }

        public int? LastCallId { get; set; }
    }
}
