/*
 * Reports the device's network state (Wi-Fi, mobile data or none) for sync and sign-in.
 */
using CalveLix.Shared.Forms.Components.Network;

namespace Manager.Droid
{
    public class AndroidDeviceNetwork : NetworkStatus
    {
    }
}
