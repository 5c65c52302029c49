/*
 * Captures a snapshot of the running device and build once, in the constructor. The OS, OS
 * version, package name and app version come from Xamarin.Essentials. The client type, environment
 * and app type are mapped from ApplicationSettings. All properties are get-only, so the values
 * never change after construction, and any setting outside the handled cases makes the constructor
 * throw ArgumentException.
 */
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using System;
using Xamarin.Essentials;
using DeviceType = TORRINOR.Mobile.Common.Enums.DeviceType;

namespace TORRINOR.Mobile.Domain.Models
{
    public class DeviceInfoModel
    {
        public string OS { get; }

        public string OSVersion { get; }

        public string Application { get; }

        public string ApplicationVersion { get; }

        public SignalRClientTypeEnum ClientType { get; }

        public MobileEnvironmentEnum? MobileEnvironment { get; }

        public MobileAppTypeEnum? MobileAppType { get; }

        public DeviceInfoModel()
        {
            var devicePlatform = DeviceInfo.Platform;
            OS = devicePlatform.ToString();
            OSVersion = DeviceInfo.VersionString;
            // Fully qualified because this namespace also declares a model named AppInfo.
            Application = Xamarin.Essentials.AppInfo.PackageName;
            ApplicationVersion = Xamarin.Essentials.AppInfo.VersionString;

            // The client type comes from the configured DeviceType, not from the platform read
            // above, so the two come from separate sources.
            switch( ApplicationSettings.DeviceType )
            {
                case DeviceType.IOS:
                    ClientType = SignalRClientTypeEnum.IOS;
                    break;

                case DeviceType.Android:
                    ClientType = SignalRClientTypeEnum.Android;
                    break;

                default:
                    throw new ArgumentException();
            }

            // QA builds report Production like Production builds; only Develop maps to Develop.
            switch( ApplicationSettings.EnvironmentType )
            {
                case EnvironmentType.Develop:
                    MobileEnvironment = MobileEnvironmentEnum.Develop;
                    break;

                case EnvironmentType.QA:
                case EnvironmentType.Production:
                    MobileEnvironment = MobileEnvironmentEnum.Production;
                    break;

                default:
                    throw new ArgumentException();
            }

            // Of the three app types, only Client depends on a second setting; Interpreter and
            // BrandedClient map directly to their own values.
            switch( ApplicationSettings.ApplicationType )
            {
                // A client with branding enabled reports BrandedClient, the same as a BrandedClient build.
                case ApplicationType.Client:
                    MobileAppType = ApplicationSettings.IsBrandingEnabled
                        ? MobileAppTypeEnum.BrandedClient
                        : MobileAppTypeEnum.Client;
                    break;

                case ApplicationType.Interpreter:
                    MobileAppType = MobileAppTypeEnum.Interpreter;
                    break;

                case ApplicationType.BrandedClient:
                    MobileAppType = MobileAppTypeEnum.BrandedClient;
                    break;

                default:
                    throw new ArgumentException();
            }
        }
    }
}
