/*
 * Reads and writes the sync settings row with ID 1. The read selects LastSyncDate twice, once as
 * the string LastSync, and parses that string into the nullable LastSyncDate. On a parse failure
 * it logs and returns the settings as read. The write stores booleans as 1 or 0 and a null or
 * default date as SQL NULL.
 */
using CalveLix.Data;
using CalveLix.Shared.Logging;
using CalveLix.Shared.Sync;
using System;

namespace CalveLix.Shared.Data
{
    public class SyncSettingData
    {
        public static SyncSettings SyncSettings
        {
            get
            {
                var settings = DataService.ExecuteQuery<SyncSettings>("SELECT AutoSync, WifiOnly, LastSyncDate, LastSyncDate AS LastSync, NotificationsEnabled, SyncFrequencyMins FROM SyncSettings WHERE ID = 1")[0];
                try
                {
                    settings.LastSyncDate = string.IsNullOrEmpty(settings.LastSync) ? (DateTime?)null : DateTime.Parse(settings.LastSync);
                }
                catch (Exception ex)
                {
                    Logger.LogException("SyncSettingData", "GetSyncSettings", ex.Message, ex, ex.StackTrace, false, true);
                }
                return settings;
            }
        }

        public static void SetSyncSettings(SyncSettings settings)
        {
            // The date is written in DateTime's default string form, which the getter's
            // DateTime.Parse must read back.
            DataService.ExecuteNonQuery(
            $"UPDATE SyncSettings SET AutoSync = {(settings.AutoSync ? 1 : 0)}, WifiOnly = {(settings.WifiOnly ? 1 : 0)}, LastSyncDate = {(settings.LastSyncDate == null || settings.LastSyncDate == default(DateTime) ? "NULL" : "'" + settings.LastSyncDate + "'")}, NotificationsEnabled = {(settings.NotificationsEnabled ? 1 : 0)}, SyncFrequencyMins = {settings.SyncFrequencyMins} WHERE ID = 1;"
            );
        }
    }
}
