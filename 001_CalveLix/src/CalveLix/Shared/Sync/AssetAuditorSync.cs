/*
 * Syncs Asset Auditor tasks with the server through the ISyncServiceBase pair. DownloadSync
 * requests everything changed since the saved last-sync date and sends the local task IDs with it.
 * It then deletes tasks the server lists as removed, stores new items and saves the server's own
 * sync time as the next starting point. UploadSync sends pending upload items one at a time and
 * clears the local data and files of each one the server accepts or answers with a code treated as
 * final. Both leave the item named by currentItemId alone, and both throw SyncConnectionException
 * when the network is gone.
 */
using System;

using CalveLix.Data;
using CalveLix.Models.Sync;
using CalveLix.Shared.Logging;
using System.Linq;
using System.Globalization;

namespace CalveLix.Shared.Sync
{
    public class AssetAuditorSync : ISyncServiceBase
    {
        #region Fields

        /// <summary>
        /// Server error codes that UploadSync treats like success, so the item is cleared locally;
        /// any other failing code keeps the item for the next run.
        /// </summary>
        private const int RESULT_NOPERMISSION = 15314;
        private const int RESULT_ALREADYCOMPLETE = 15312;
        private const int RESULT_DUPLICATE = 15315;

        private const string CLASSNAME = "AssetAuditorSync";

        #endregion

        #region ISyncServiceBase Members

        public bool DownloadSync(int? currentItemId)
        {
            var hasNewData = false;

            var dlastSyncDate = AppSettings.SyncSettings.LastSyncDateFormatted;
            // The local task IDs go with the request, alongside the last sync date.
            var taskids = AssetAuditorSyncData.GetTaskIds();

            Logger.LogInfo(CLASSNAME, "DownloadSync", "Downloading data from server", dlastSyncDate);

            // Blocks on the service task. A null task gives a null result, which falls to the
            // failure branch.
            var result = AppSettings.SyncTaskService
                .GetLatestTasksAsync(dlastSyncDate, taskids)
                ?.Result;

            Logger.LogDebug(CLASSNAME, "DownloadSync", "Download complete", dlastSyncDate, result?.Result?.ToJson());

            if (result != null && result.Success)
            {
                var items = result.Result as DownloadAssetAuditorItems;

                // Runs before the insert; the open task is filtered out inside RemoveDeletedTasks.
                RemoveDeletedTasks(items.RemoveTasks, currentItemId);

                if (items.HasData())
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "New data downloaded");

                    AssetAuditorSyncData.InsertDownloadedData(items);

                    // The return value means a notification is due, not only that data arrived:
                    // with notifications off it stays false even after an insert.
                    if (AppSettings.SyncSettings.NotificationsEnabled)
                        hasNewData = true;
                }
                else
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "No data to download");
                }

                // The server's time, not the device clock, becomes the next start. Swapping '-'
                // for '/' lets a dd-MM-yyyy HH:mm:ss value parse day first, and any other shape
                // throws FormatException. If the insert above throws, this line is never reached
                // and the next run asks for the same range again.
                AppSettings.SyncSettings.LastSyncDate = DateTime.ParseExact(items.LastSyncDate.Replace('-', '/'), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                SyncSettings.Save(AppSettings.SyncSettings);
            }
            else
            {
                // Only a non-200 or missing response while offline throws. A 200 answer with
                // Success false, or any failure while online, is just logged, and the method
                // returns false.
                if (result?.HttpStatusCode != 200 && !AppSettings.SyncSettings.HasInternetAccess)
                    throw new SyncConnectionException("Loss in internet connectivity", AppSettings.SyncSettings.GetNetworkState());

                Logger.LogError(CLASSNAME, "DownloadSync", "Problem downloading from server", result);
            }

            return hasNewData;
        }

        public void UploadSync(int? currentItemId)
        {
            Logger.LogInfo(CLASSNAME, "UploadSync", "Uploading data to server");

            var items = AppSettings.SyncData.UploadItems;
            if (!items.Any())
            {
                Logger.LogInfo(CLASSNAME, "UploadSync", "No data to upload");
                return;
            }

            foreach (UploadAssetAuditorItem uitem in items)
            {
                // Checked before every item, so losing the network stops the loop part-way. Items
                // already cleared stay cleared, and the rest wait for the next run.
                if (!AppSettings.SyncSettings.HasInternetAccess)
                    throw new SyncConnectionException("Loss in internet connectivity", Network.NetworkState.NoNetwork);

                try
                {
                    Logger.LogDebug(CLASSNAME, "UploadSync", "Uploading", uitem);

                    // A failure here, including one wrapped by .Result, is caught below, and the
                    // loop moves on to the next item.
                    var result = AppSettings.SyncTaskService.SendCompletedTaskAsync(uitem).Result;

                    Logger.LogDebug(CLASSNAME, "UploadSync", "Upload complete", result);

                    if (result.Success || result.ErrorCode == RESULT_NOPERMISSION || result.ErrorCode == RESULT_ALREADYCOMPLETE || result.ErrorCode == RESULT_DUPLICATE)
                    {
                        // The open task's data is kept even after a successful upload, so it is
                        // sent again on a later run.
                        if (currentItemId == null || Convert.ToInt32(currentItemId) != uitem.TaskID)
                        {
                            // remove the upload data
                            Logger.LogInfo(CLASSNAME, "UploadSync", "Data uploaded successfully, clearing local data");
                            Logger.MessageTaskLogger(LogLevel.Info, CLASSNAME, "UploadSync", uitem.TaskID, $"ErrorCode : {result.ErrorCode}_" + uitem.ToJson());
                            AssetAuditorSyncData.DeleteUploadItemData(uitem);
                            AssetAuditorSyncData.DeleteAssociatedFiles(uitem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An item that fails before the deletes keeps its local data and is retried on
                    // the next run.
                    Logger.LogException(CLASSNAME, "UploadSync", "Error during upload", ex, ex.Message, true);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Removes all the tasks that have been cancelled on the portal
        /// </summary>
        /// <param name="taskIds"></param>
        /// <param name="currentTaskId"></param>
        private void RemoveDeletedTasks(int[] taskIds, int? currentTaskId)
        {
            if (taskIds == null || taskIds.Length == 0)
                return;

            Logger.LogInfo(CLASSNAME, "RemoveDeletedTasks", "Tasks to be removed", taskIds);

            // The task the user has open is never removed, even when the server cancelled it.
            if (currentTaskId != null)
            {
                var tid = Convert.ToInt32(currentTaskId);
                taskIds = taskIds.Where(x => x != tid).ToArray();
            }

            foreach (var tid in taskIds)
            {
                // A task with pending upload data loses that data and its files; a task without
                // any is deleted through DeleteTask instead.
                var uitem = AppSettings.SyncData.GetUploadItem(tid);

                if (uitem != null)
                {
                    var u = (UploadAssetAuditorItem)uitem;
                    AssetAuditorSyncData.DeleteUploadItemData(u);
                    AssetAuditorSyncData.DeleteAssociatedFiles(u);
                }
                else
                {
                    AssetAuditorSyncData.DeleteTask(tid);
                }
            }
        }

        #endregion
    }
}
