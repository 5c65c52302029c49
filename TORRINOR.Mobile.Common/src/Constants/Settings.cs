/*
 * Gathers the fixed values the mobile app reads: timings, sound file names, SignalR hub names,
 * server addresses, push and crash-reporting app IDs, and branding paths. ApplicationSettings.Init
 * draws on the QA address, the US production server and the nested AppCenter and OneSignal classes
 * to fill its properties. ServerConfig pairs each production server's address with a display
 * title, and ProductionServers lists them.
 */
using TORRINOR.Mobile.Common.Enums;
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Common.Constants
{
    /// <summary>
    /// Immutable address-and-title pair; both values are fixed at construction and are not checked.
    /// </summary>
    public class ServerConfig
    {
        public string Url { get; }
        public string Title { get; }

        public ServerConfig(string url, string title)
        {
            Url = url;
            Title = title;
        }
    }

    public static class Settings
    {
        public const float ProfileIconSize = 400f;
        /// <summary>
        /// 60*1000 gives 60000, on the same scale as Timeout and ProcessTimeout (20*1000 = 20000)
        /// and SignalRPingPeriod (15000).
        /// </summary>
        public const int CacheInvalidationPeriod = 60*1000;
        public const int SignalRPingPeriod = 15000;
        /// <summary>
        /// General images are cached for 12 hours, profile images for only 1 hour.
        /// </summary>
        public static readonly TimeSpan ImageDefaultCacheDuration = TimeSpan.FromHours(12);
        public static readonly TimeSpan ProfileImageCacheDuration = TimeSpan.FromHours(1);

        public const string RingtoneFilename = "ringtone.caf";
        public const string JoinRoomFilename = "join_room.mp3";
        public const string LeaveRoomFilename = "leave_room.mp3";
        public const string ChatNotificationFilename = "notification11.mp3";

        /// <summary>
        /// Bare hub names with no host, so they carry no server address of their own.
        /// </summary>
        public const string InterpreterSignalRHub = "interpreterHub";
        public const string ClientSignalRHub = "clientHub";
        public const string UpdatesSignalRHub = "updatesHub";
        public const string ChatSignalRHub = "chatHub";

        /// <summary>
        /// ApplicationSettings.Init never uses StagingServerUrl; it uses only QAServerUrl and the
        /// US production server. Both addresses end with a slash.
        /// </summary>
        public const string StagingServerUrl = "https://staging.interpretapp.example/";
        public const string QAServerUrl = "https://qa.interpretapp.example/";
        /// <summary>
        /// The push provider's API, where devices are registered (api/v1/players).
        /// </summary>
        public const string PushProviderUrl = "https://onesignal.com/";

        public const int Timeout = 20 * 1000;
        public const int ProcessTimeout = 20*1000;

        /// <summary>
        /// Title is display text that begins with a flag. Url ends with a slash, like the other
        /// server addresses.
        /// </summary>
        public static readonly ServerConfig USProductionServer = new ServerConfig("https://app.interpretapp.example/", "🇺🇸 USA Region");
        public static readonly ServerConfig AUProductionServer = new ServerConfig("https://au.interpretapp.example/", "🇦🇺 Australia Region");
        public static readonly ServerConfig EUProductionServer = new ServerConfig("https://eu.interpretapp.example/", "🇪🇺 EU Region");
        public static readonly ServerConfig UKProductionServer = new ServerConfig("https://uk.interpretapp.example/", "🇬🇧 UK Region");
        public static readonly ServerConfig CAProductionServer = new ServerConfig("https://ca.interpretapp.example/", "🇨🇦 Canada Region");

        /// <summary>
        /// The order here is US, EU, AU, UK, CA, which differs from the declaration order above.
        /// Anything shown or picked from this list of five follows this order.
        /// </summary>
        public static readonly IReadOnlyList<ServerConfig> ProductionServers = new List<ServerConfig>()
        {
            USProductionServer,
            EUProductionServer,
            AUProductionServer,
            UKProductionServer,
            CAProductionServer
        };

        /// <summary>
        /// Six crash-reporting IDs, one for each pairing of app family and platform.
        /// </summary>
        public static class AppCenter
        {

            public const string AndroidClient = "<APPCENTER_ANDROID_CLIENT_APP_SECRET>";
            public const string AndroidInterpreter = "<APPCENTER_ANDROID_INTERPRETER_APP_SECRET>";
            public const string AndroidInterpretManager = "<APPCENTER_ANDROID_INTERPRETMANAGER_APP_SECRET>";

            public const string IosClient = "<APPCENTER_IOS_CLIENT_APP_SECRET>";
            public const string IosInterpreter = "<APPCENTER_IOS_INTERPRETER_APP_SECRET>";
            public const string IosInterpretManager = "<APPCENTER_IOS_INTERPRETMANAGER_APP_SECRET>";


            /// <summary>
            /// Any DeviceType other than Android, including IOS and undefined values, returns the
            /// iOS ID. Interpreter and InterpretManager below follow the same rule.
            /// </summary>
            public static string Client(DeviceType deviceType)
            {
                return deviceType == DeviceType.Android ? AndroidClient : IosClient;
            }

            public static string Interpreter(DeviceType deviceType)
            {
                return deviceType == DeviceType.Android ? AndroidInterpreter : IosInterpreter;
            }

            public static string InterpretManager(DeviceType deviceType)
            {
                return deviceType == DeviceType.Android ? AndroidInterpretManager : IosInterpretManager;
            }
        }

        /// <summary>
        /// Each app family has a main ID and a UserNotification ID. ApplicationSettings.Init copies
        /// a matching pair into OneSignalAppID and UserNotificationOneSignalAppID.
        /// </summary>
        public static class OneSignal
        {
            public const string Client = "<ONESIGNAL_CLIENT_APP_ID>";
            public const string Interpreter = "<ONESIGNAL_INTERPRETER_APP_ID>";
            public const string InterpretManager = "<ONESIGNAL_INTERPRETMANAGER_APP_ID>";
            public const string ClientUserNotification = "<ONESIGNAL_CLIENT_USER_NOTIFICATION_APP_ID>";
            public const string InterpreterUserNotification = "<ONESIGNAL_INTERPRETER_USER_NOTIFICATION_APP_ID>";
            public const string InterpretManagerUserNotification = "<ONESIGNAL_INTERPRETMANAGER_USER_NOTIFICATION_APP_ID>";
        }
        


        /// <summary>
        /// Relative paths with no scheme, host or leading slash, so they form a full address only
        /// when joined to a server URL that ends with a slash.
        /// </summary>
        public const string BrandingMainLogoUrl = "api/mobile/v1/branding/placeholder/MainLogo";
        public const string BrandingSignInLogoUrl = "api/mobile/v1/branding/placeholder/SignInLogo";
        /// <summary>
        /// Local file names paired with the two logo paths above.
        /// </summary>
        public const string BrandingMainLogoLocalFileName = "branding_logo.jpg";
        public const string BrandingSignInLogoLocalFileName = "branding_signinlogo.jpg";
    }
}
