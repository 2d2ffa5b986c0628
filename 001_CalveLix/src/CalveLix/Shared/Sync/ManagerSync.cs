/*
 * The Manager's sync: downloads the notifications sent since the last sync and stores them. The
 * Manager has nothing to upload.
 */
using System;
using System.Globalization;
using CalveLix.Data;
using CalveLix.Shared.Logging;
using CalveLix.Shared.Models.Manager;

namespace CalveLix.Shared.Sync
{
    /// <summary>
    /// Same download shape as AssetAuditorSync, without task IDs or deleted-task handling, and with
    /// a server alert step.
    /// </summary>
    public class ManagerSync : ISyncServiceBase
    {
        private const string CLASSNAME = "ManagerSync";

        public bool DownloadSync(int? currentItemId)
        {
            var hasNewData = false;
            var dlastSyncDate = AppSettings.SyncSettings.LastSyncDateFormatted;

            Logger.LogInfo(CLASSNAME, "DownloadSync", "Downloading data from server", dlastSyncDate);

            // Passes null in place of task IDs, so the request carries only the last sync date.
            var result = AppSettings.SyncTaskService.GetLatestTasksAsync(dlastSyncDate, null)?.Result;

            if (result != null && result.Success)
            {
                var items = result.Result as MobileManagerDownloadData;

                // A non-empty alert is pushed once; after that, IsAlertShowed blocks repeats
                // unless the alert is marked IsForceMessage. The flag is set even when no
                // PushCriticalAlert handler is attached.
                if (items.Alert != null && (!AppSettings.IsAlertShowed || items.Alert.IsForceMessage) && items.Alert.Message.Length != 0)
                {
                    AppSettings.IsAlertShowed = true;
                    AppSettings.PushCriticalAlert?.Invoke(items.Alert.Message);
                }

                // Unlike AssetAuditorSync, any stored data returns true whether or not
                // notifications are enabled.
                if (items.HasData())
                {
                    ManagerSyncData.InsertDownloadedData(items);
                    hasNewData = true;
                }

                // Same date handling as AssetAuditorSync: the server's dd-MM-yyyy HH:mm:ss time
                // becomes the next start, and it is saved even when nothing new came.
                AppSettings.SyncSettings.LastSyncDate = DateTime.ParseExact(items.LastSyncDate.Replace('-', '/'), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                SyncSettings.Save(AppSettings.SyncSettings);
            }
            else
            {
                // Throws only for a non-200 or missing response while offline; other failures are
                // logged and return false.
                if (result?.HttpStatusCode != 200 && !AppSettings.SyncSettings.HasInternetAccess)
                    throw new SyncConnectionException("Loss in internet connectivity", AppSettings.SyncSettings.GetNetworkState());

                Logger.LogError(CLASSNAME, "DownloadSync", "Problem downloading from server", result);
            }

            return hasNewData;
        }

        /// <summary>
        /// Ignores currentItemId and does nothing, so it cannot fail.
        /// </summary>
        public void UploadSync(int? currentItemId)
        {
        }
    }
}
