/*
 * Holds the user's sync preferences and the last sync time, and answers network questions through
 * an IDeviceNetwork supplied from outside. Load reads the stored settings from SyncSettingData,
 * Save writes them back, and Reset builds and optionally saves a default set.
 */
using CalveLix.Shared.Data;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Network;
using System;

namespace CalveLix.Shared.Sync
{
    public class SyncSettings
    {
        #region Fields & Consts

        /// <summary>
        /// Seconds are written as 00 and milliseconds as .000, so a stored time of 14:30:45 is sent
        /// as T14:30:00.000.
        /// </summary>
        public const string FORMAT_DATETIMESYNC = "yyyy-MM-ddTHH:mm:00.000";

        #endregion

        #region Public Properties

        public bool AutoSync { get; set; }

        public bool WifiOnly { get; set; }

        public DateTime? LastSyncDate { get; set; }

        /// <summary>
        /// This is null when no sync time is recorded, and DownloadSync passes it on unchanged.
        /// </summary>
        public string LastSyncDateFormatted => LastSyncDate?.ToString(FORMAT_DATETIMESYNC);

        public string LastSync { get; set; }

        public bool NotificationsEnabled { get; set; }

        public int SyncFrequencyMins { get; set; }

        public IDeviceNetwork DeviceNetwork { get; set; }

        public ISyncService<object, object> SyncApiService { get; set; }

        /// <summary>
        /// Returns null when DeviceNetwork is not set, so callers can tell an unknown state apart
        /// from false.
        /// </summary>
        public bool? IsWifiConnection
        {
            get
            {
                if (DeviceNetwork == null)
                    return null;

                return DeviceNetwork.IsWifiConnected();
            }
        }

        public bool HasInternetAccess => GetNetworkState() != NetworkState.NoNetwork;

        #endregion

        #region Public Methods

        public NetworkState GetNetworkState()
        {
            // Unlike IsWifiConnection, this needs DeviceNetwork to be set, or it throws
            // NullReferenceException. HasInternetAccess calls it as well.
            return DeviceNetwork.GetNetworkState();
        }

        #endregion

        #region static methods

        public static void Save(SyncSettings settings)
        {
            SyncSettingData.SetSyncSettings(settings);
        }

        public static SyncSettings Reset(SyncSettings settings, bool save = true)
        {
            // The settings argument is not read. The defaults are auto sync on, any network, no
            // last sync, notifications on and a 30-minute interval. The new object has no
            // DeviceNetwork or SyncApiService.
            var s = new SyncSettings() { AutoSync = true, WifiOnly = false, LastSyncDate = null, NotificationsEnabled = true, SyncFrequencyMins = 30 };
            if (save)
                SyncSettings.Save(s);
            return s;
        }

        public static SyncSettings Load()
        {
            return SyncSettingData.SyncSettings;
        }

        #endregion
    }
}
