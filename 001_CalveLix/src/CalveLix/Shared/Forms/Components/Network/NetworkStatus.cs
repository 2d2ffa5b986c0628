/*
 * Translates Xamarin.Essentials Connectivity readings into the app's network abstraction. Every
 * method reads NetworkAccess or ConnectionProfiles fresh on each call and keeps no state, so
 * results reflect only the moment of the call.
 */
using Xamarin.Essentials;
using CalveLix.Shared.Network; 
using System.Linq;

namespace CalveLix.Shared.Forms.Components.Network
{
    public class NetworkStatus : IDeviceNetwork
    {
        public NetworkState GetNetworkState()
        {
            var networkAccess = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;

            // Constrained access counts as no network here, but IsWifiConnected does not exclude
            // it, so constrained WiFi yields NoNetwork here yet true there.
            if (networkAccess == NetworkAccess.None || networkAccess == NetworkAccess.Unknown || networkAccess == NetworkAccess.ConstrainedInternet) {
                return NetworkState.NoNetwork;
            }

            // WiFi is tested before Cellular, so a device with both profiles reports WiFi.
            if (profiles.Contains(ConnectionProfile.WiFi)) {
                return NetworkState.WiFi;
            }

            if (profiles.Contains(ConnectionProfile.Cellular)) {
                return NetworkState.Mobile;
            }

            // Reached when access exists but neither WiFi nor Cellular is listed, such as Ethernet
            // alone.
            return NetworkState.NoNetwork;
        }

        public bool IsMobileDataEnabled()
        {
            var profiles = Connectivity.ConnectionProfiles;

            // Checks the profile list only and ignores NetworkAccess.
            if (profiles.Contains(ConnectionProfile.Cellular)) {
                return true;
            }

            return false;
        }

        public bool IsWifiConnected()
        {
            var networkAccess = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;

            if (networkAccess == NetworkAccess.None || networkAccess == NetworkAccess.Unknown)
            {
                return false;
            }
            else
            {
                if (profiles.Contains(ConnectionProfile.WiFi))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        public bool IsWifiEnabled()
        {
            var profiles = Connectivity.ConnectionProfiles;

            // Unlike IsWifiConnected, the access level is not checked.
            if (profiles.Contains(ConnectionProfile.WiFi))
            {
                return true;
            }

            return false;
        }
    }
}
