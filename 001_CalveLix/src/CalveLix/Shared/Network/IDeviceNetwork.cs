/*
 * Queries device Wi-Fi and mobile data and reports the connection as a NetworkState, where 0 means
 * none.
 */
namespace CalveLix.Shared.Network
{
    public interface IDeviceNetwork
    {
        bool IsWifiEnabled();

        bool IsWifiConnected();
        NetworkState GetNetworkState();

        bool IsMobileDataEnabled();
    }

    public enum NetworkState
    {
        NoNetwork = 0,
        WiFi = 1,
        Mobile = 2,
        NoConnection = NoNetwork,
        NotReachable = NoNetwork
    }
}
