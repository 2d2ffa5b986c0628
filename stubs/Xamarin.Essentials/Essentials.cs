// Stand-in for Xamarin.Essentials (its netstandard build only throws): DeviceInfo and Connectivity read from this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public readonly struct DevicePlatform
    {
        readonly string _name;
        DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => _name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static Version Version => System.Environment.OSVersion.Version;
        public static string Name => System.Environment.MachineName;
    }

    public static class Connectivity
    {
        /// <summary>The device's airplane mode: with it on, no network is reported.</summary>
        public static bool AirplaneMode { get; set; }

        // The machine's own interfaces stand in for the phone's radio: any interface that is up counts as Wi-Fi.
        static bool Up => !AirplaneMode && NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        public static NetworkAccess NetworkAccess => Up ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            Up ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
    }
}
