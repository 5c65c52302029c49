// Stand-in for the device facts of Xamarin.Essentials (AppInfo, DeviceInfo, Connectivity, Platform):
// this host is an Android phone with a network; Connectivity.Set lets the host switch it.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum DeviceType { Unknown = 0, Physical = 1, Virtual = 2 }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class AppInfo
    {
        /// <summary>
        /// These start fixed and can be set, where Essentials reads them, read-only, from the
        /// installed package.
        /// </summary>
        public static string PackageName { get; set; } = "com.norlaro.interpreter";
        public static string VersionString { get; set; } = "1.0.0";
        public static string BuildString { get; set; } = "1";
    }

    /// <summary>
    /// Every value here is fixed (Android 10 on a virtual device), where Essentials reads them from
    /// the running device.
    /// </summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => "10";
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The host turns the network on or off; listeners hear of it.</summary>
        public static void Set(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public static class Platform
    {
        public static object Application { get; private set; }

        public static void Init(object application) => Application = application;
    }
}
