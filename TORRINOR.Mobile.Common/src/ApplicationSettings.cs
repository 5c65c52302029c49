/*
 * Holds the app-wide configuration chosen once at startup. Init records the device and
 * environment, then picks from Settings the default server address, the two push app IDs and the
 * crash-reporting ID, according to the application type and environment. Every property has a
 * private setter, so Init is the only writer. Before Init runs, the properties hold their
 * defaults: null strings, zero enum values and false branding. A branded client is folded into the
 * Client type, with branding switched on and its own set of IDs.
 */
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Common.Enums;

namespace TORRINOR.Mobile.Common
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// After Init this holds Client or Interpreter only; BrandedClient is stored as Client, and
        /// IsBrandingEnabled tells the two apart.
        /// </summary>
        public static ApplicationType ApplicationType { get; private set; }
        public static EnvironmentType EnvironmentType { get; private set; }
        public static DeviceType DeviceType { get; private set; }
        /// <summary>
        /// Only the BrandedClient branch of Init sets this, and it sets it to true; no branch sets
        /// it to false.
        /// </summary>
        public static bool IsBrandingEnabled { get; private set; } = false;
        /// <summary>
        /// Develop and QA both resolve to the QA server. Production always uses the US region,
        /// whatever other regions Settings.ProductionServers lists.
        /// </summary>
        public static string DefaultServerUrl { get; private set; }
        public static string OneSignalAppID { get; private set; }
        public static string UserNotificationOneSignalAppID { get; private set; }
        /// <summary>
        /// Null in Develop for every application type. In QA and Production it is taken from
        /// Settings.AppCenter for the current device.
        /// </summary>
        public static string AppCenterID { get; private set; }
        /// <summary>
        /// The push provider's address: TORRINOR_PUSH_URL when set (a stand-in on this machine), else the provider's own.
        /// </summary>
        public static string PushProviderUrl => System.Environment.GetEnvironmentVariable("TORRINOR_PUSH_URL") ?? Settings.PushProviderUrl;

        /// <summary>
        /// Call before reading any other property. DeviceType and EnvironmentType are stored first
        /// and unconditionally. The rest is assigned only when both applicationType and envType are
        /// defined members; otherwise those properties keep their earlier values. For example,
        /// Init(Android, BrandedClient, QA) gives ApplicationType Client, branding on, the QA
        /// server, the InterpretManager push IDs and the Android InterpretManager crash-reporting
        /// ID.
        /// </summary>
        public static void Init(DeviceType deviceType, ApplicationType applicationType, EnvironmentType envType)
        {
            DeviceType = deviceType;
            EnvironmentType = envType;

            // The outer case picks the ID family (Client, Interpreter or InterpretManager). The
            // inner case picks the server and whether a crash-reporting ID is set.
            switch (applicationType)
            {
                case ApplicationType.Client:
                    ApplicationType = ApplicationType.Client;
                    switch (envType)
                    {
                        case EnvironmentType.Develop:
                            DefaultServerUrl = Settings.QAServerUrl;
                            OneSignalAppID = Settings.OneSignal.Client;
                            UserNotificationOneSignalAppID = Settings.OneSignal.ClientUserNotification;
                            // Development builds get no crash-reporting ID.
                            AppCenterID = null;
                            break;

                        case EnvironmentType.QA:
                            DefaultServerUrl = Settings.QAServerUrl;
                            OneSignalAppID = Settings.OneSignal.Client;
                            UserNotificationOneSignalAppID = Settings.OneSignal.ClientUserNotification;
                            // The device type chooses between the Android and iOS IDs; any value
                            // other than Android gets the iOS one.
                            AppCenterID = Settings.AppCenter.Client(deviceType);
                            break;

                        case EnvironmentType.Production:
                            // Production starts on the US region here, not on a region chosen from
                            // the list.
                            DefaultServerUrl = Settings.USProductionServer.Url;
                            OneSignalAppID = Settings.OneSignal.Client;
                            UserNotificationOneSignalAppID = Settings.OneSignal.ClientUserNotification;
                            AppCenterID = Settings.AppCenter.Client(deviceType);
                            break;
                    }
                    break;

                case ApplicationType.Interpreter:
                    ApplicationType = ApplicationType.Interpreter;
                    switch (envType)
                    {
                        case EnvironmentType.Develop:
                            DefaultServerUrl = Settings.QAServerUrl;
                            OneSignalAppID = Settings.OneSignal.Interpreter;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpreterUserNotification;
                            AppCenterID = null;
                            break;

                        case EnvironmentType.QA:
                            DefaultServerUrl = Settings.QAServerUrl;
                            OneSignalAppID = Settings.OneSignal.Interpreter;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpreterUserNotification;
                            AppCenterID = Settings.AppCenter.Interpreter(deviceType);
                            break;

                        case EnvironmentType.Production:
                            DefaultServerUrl = Settings.USProductionServer.Url;
                            OneSignalAppID = Settings.OneSignal.Interpreter;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpreterUserNotification;
                            AppCenterID = Settings.AppCenter.Interpreter(deviceType);
                            break;
                    }
                    break;

                case ApplicationType.BrandedClient:
                    // Stored as Client rather than BrandedClient, so ApplicationType reads the
                    // same as for a plain client. IsBrandingEnabled is the only property that
                    // differs.
                    ApplicationType = ApplicationType.Client;
                    IsBrandingEnabled = true;
                    switch (envType)
                    {
                        case EnvironmentType.Develop:
                            DefaultServerUrl = Settings.QAServerUrl;
                            // Branded builds use the InterpretManager push IDs, not the Client
                            // ones, in all three environments.
                            OneSignalAppID = Settings.OneSignal.InterpretManager;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpretManagerUserNotification;
                            AppCenterID = null;
                            break;

                        case EnvironmentType.QA:
                            DefaultServerUrl = Settings.QAServerUrl;
                            OneSignalAppID = Settings.OneSignal.InterpretManager;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpretManagerUserNotification;
                            AppCenterID = Settings.AppCenter.InterpretManager(deviceType);
                            break;

                        case EnvironmentType.Production:
                            DefaultServerUrl = Settings.USProductionServer.Url;
                            OneSignalAppID = Settings.OneSignal.InterpretManager;
                            UserNotificationOneSignalAppID = Settings.OneSignal.InterpretManagerUserNotification;
                            AppCenterID = Settings.AppCenter.InterpretManager(deviceType);
                            break;
                    }
                    break;
            }
        }
    }
}
