/*
 * Runs one incident-manager sync cycle through AppSettings.SyncTaskService, blocking on each async
 * call. DownloadSync fetches everything changed since the stored last sync date, stores it through
 * IMSyncData and moves that date forward. UploadSync sends each pending incident and deletes its
 * local data and files once the server accepts it. Lost connectivity is reported by throwing
 * SyncConnectionException; other failures are logged and left for a later cycle.
 */
using System;
using System.Globalization;
using CalveLix.Shared.Models.IncidentManager.Sync;
using CalveLix.Shared.Sync;
using CalveLix.Shared.Logging;
using System.Linq;
using CalveLix.Data;

namespace CalveLix.Shared.Api.IncidentManager
{
    public class IMSync : ISyncServiceBase
    {
        /// <summary>
        /// UploadSync treats these server error codes like a success, so the local copy is removed
        /// instead of being sent again.
        /// </summary>
        private const int RESULT_NOPERMISSION = 15253;
        private const int RESULT_ALREADYCOMPLETE = 15251;

        private const string CLASSNAME = "IMSync";

        public bool DownloadSync(int? currentItemId)
        {
            var hasData = false;
            var queryDate = AppSettings.SyncSettings.LastSyncDateFormatted;
            // No specific ids are requested; only the date drives the download.
            var taskIds = new int[0];

            Logger.LogInfo(CLASSNAME, "DownloadSync", "Downloading data from server", queryDate);

            // .Result blocks until the call completes, and the ?. covers a null task.
            var result = AppSettings.SyncTaskService.GetLatestTasksAsync(queryDate, taskIds)?.Result;

            Logger.LogDebug(CLASSNAME, "DownloadSync", "Download complete", queryDate, result?.Result?.ToJson());

            if (result != null && result.Success)
            {
                var data = result.Result as IMDownloadData;

                if (data.HasData())
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "New data downloaded");
                    IMSyncData.InsertDownloadedData(data);

                    // The return value is true only when new data arrived and notifications are
                    // enabled, so false does not mean nothing was downloaded.
                    if (AppSettings.SyncSettings.NotificationsEnabled)
                    {
                        hasData = true;
                    }
                }
                else
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "No data to download");
                }

                // Update last sync
                AppSettings.SyncSettings.LastSyncDate = DateTime.ParseExact(data.LastSyncDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                SyncSettings.Save(AppSettings.SyncSettings);
            }
            else
            {
                // Check internet access
                if (result?.HttpStatusCode != 200 && !AppSettings.SyncSettings.HasInternetAccess)
                {
                    throw new SyncConnectionException("Loss in internet connectivity", AppSettings.SyncSettings.GetNetworkState());
                }
                else
                {
                    Logger.LogError(CLASSNAME, "DownloadSync", "Problem downloading from server", result);
                }
            }

            return hasData;
        }

        public void UploadSync(int? currentItemId)
        {
            Logger.LogInfo(CLASSNAME, "UploadSync", "Uploading data to server");

            var uploadData = AppSettings.SyncData.UploadItems;

            if (!uploadData.Any())
            {
                Logger.LogInfo(CLASSNAME, "UploadSync", "No data to upload");
            }
            else
            {
                foreach (UploadIMItem uploadItem in uploadData)
                {
                    // Connectivity is checked before every item, so a drop mid-loop stops the
                    // remaining uploads. The exception is thrown outside the try, so the catch
                    // below does not stop it.
                    if (!AppSettings.SyncSettings.HasInternetAccess)
                    {
                        throw new SyncConnectionException("Loss in internet connectivity", CalveLix.Shared.Network.NetworkState.NoNetwork);
                    }

                    try
                    {
                        Logger.LogDebug(CLASSNAME, "UploadSync", "Uploading", uploadItem);

                        // The item the sync service is currently working on is skipped this cycle
                        // and left in place.
                        if (Sync.SyncService.Instance.CurrentItemId != uploadItem.IncidentID)
                        {
                            var result = AppSettings.SyncTaskService.SendCompletedTaskAsync(uploadItem).Result;

                            Logger.LogDebug(CLASSNAME, "UploadSync", "Upload complete", result);

                            // Any other result leaves the item's local data in place, since only
                            // this branch deletes it.
                            if (result.Success || result.ErrorCode == RESULT_NOPERMISSION || result.ErrorCode == RESULT_ALREADYCOMPLETE)
                            {
                                // Only clear data if saving service is NOT currently uploading this item. Fixes deleted object reference
                                if (Sync.SyncService.Instance.CurrentItemId == null || Convert.ToInt32(Sync.SyncService.Instance.CurrentItemId) != uploadItem.IncidentID)
                                {
                                    Logger.LogInfo(CLASSNAME, "UploadSync", "Data uploaded successfully, clearing local data");
                                    Logger.MessageTaskLogger(LogLevel.Info, CLASSNAME, "UploadSync", uploadItem.IncidentID, "ErrorCode : " + result.ErrorCode + "_" + uploadItem.ToJson());
                                    IMSyncData.DeleteUploadItemData(uploadItem.IncidentID);
                                    IMSyncData.DeleteAssociatedFiles(uploadItem);
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure on one item is logged and the loop continues with the next
                        // item.
                        Logger.LogException(CLASSNAME, "UploadSync", "Error during upload", ex, ex.Message);
                    }
                }
            }
        }
    }
}
