/*
 * Implements the download and upload halves of sync for TM tasks, using the settings, task service
 * and upload queue held in AppSettings. DownloadSync requests changes since the last sync for the
 * known task ids, shows any server alert, deletes tasks the server reports as removed, inserts new
 * data and saves the sync time the server returns. UploadSync posts each queued item and deletes
 * its local data once the server accepts it. Neither half removes local data for the task passed
 * as currentItemId. A lost connection raises SyncConnectionException so SyncService can stop the
 * cycle.
 */
using System;
using System.Linq;
using System.Globalization;

using Newtonsoft.Json.Linq;

using CalveLix.Shared;
using CalveLix.Data;
using CalveLix.Shared.Api;
using CalveLix.Shared.Models.TM;
using CalveLix.Shared.Data;
using CalveLix.Shared.Logging;

namespace CalveLix.Shared.Sync
{
    public class TMSync : ISyncServiceBase
    {
        #region Fields

        /// <summary>
        /// An upload reply carrying any of these error codes counts as accepted, and the item's
        /// local data is then cleared.
        /// </summary>
        private const int RESULT_NOPERMISSION = 15184;
        private const int RESULT_ALREADYCOMPLETE = 15182;
        private const int RESULT_DUPLICATE = 15185;

        private const string CLASSNAME = "TMSync";

        #endregion

        #region ISyncServiceBase Members

        public bool DownloadSync(int? currentItemId)
        {
            bool hasNewData = false;

            // This is null before the first successful sync, because LastSyncDate is then unset.
            var dlastSyncDate = AppSettings.SyncSettings.LastSyncDateFormatted;
            var taskids = TMSyncData.GetTaskIds();

            Logger.LogInfo(CLASSNAME, "DownloadSync", "Downloading data from server", dlastSyncDate);

            // Blocks on the async request. An exception raised inside it comes out wrapped in
            // AggregateException, and ?. covers only a null task.
            var result = AppSettings.SyncTaskService
                .GetLatestTasksAsync(dlastSyncDate, taskids)
                ?.Result;

            Logger.LogDebug(CLASSNAME, "DownloadSync", "Download complete", dlastSyncDate, result?.Result?.ToJson());

            if (result != null && result.Success)
            {
                // The task service must return TM items, or this as-cast yields null.
                var items = result.Result as DownloadTMItems;

                if (items.Alert != null)
                {
                    // A message is pushed if no alert has been shown yet or the server forces it.
                    // An empty message changes nothing.
                    if (!AppSettings.IsAlertShowed || items.Alert.IsForceMessage)
                    {
                        if (items.Alert.Message.Length != 0)
                        {
                            AppSettings.IsAlertShowed = true;
                            AppSettings.PushCriticalAlert?.Invoke(items.Alert.Message);
                        }
                    }
                }

                // Removed tasks are deleted before new data is stored, even when nothing new
                // arrived.
                RemoveDeletedTasks(items.RemoveTasks, currentItemId);

                if (items.HasData())
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "New data downloaded");

                    TMSyncData.InsertDownloadedData(items);

                    // With notifications off, the method reports no new data even when data was
                    // stored.
                    if (AppSettings.SyncSettings.NotificationsEnabled)
                        hasNewData = true;
                }
                else
                {
                    Logger.LogInfo(CLASSNAME, "DownloadSync", "No data to download");
                }

                // The expected server format is dd-MM-yyyy HH:mm:ss. The dashes become slashes to
                // fit the pattern, and the time is saved at once so the next download starts from
                // it.
                AppSettings.SyncSettings.LastSyncDate = DateTime.ParseExact(items.LastSyncDate.Replace('-','/'), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                SyncSettings.Save(AppSettings.SyncSettings);
            }
            else
            {
                // Throws only when the reply failed and the device also has no network. Otherwise
                // the failure is logged, the saved sync time stays unchanged and false is
                // returned.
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

            // The foreach casts every queued item to UploadTMItem. A mismatch throws outside the
            // per-item try and ends the upload.
            foreach (UploadTMItem uitem in items)
            {
                // Checked before each item. Because the throw is outside the try, it leaves the
                // loop instead of being logged per item.
                if (!AppSettings.SyncSettings.HasInternetAccess)
                    throw new SyncConnectionException("Loss in internet connectivity", Network.NetworkState.NoNetwork);

                try
                {
                    Logger.LogDebug(CLASSNAME, "UploadSync", "Uploading", uitem);

                    var result = AppSettings.SyncTaskService.SendCompletedTaskAsync(uitem).Result;

                    Logger.LogDebug(CLASSNAME, "UploadSync", "Upload complete", result);

                    if (result.Success || result.ErrorCode == RESULT_NOPERMISSION || result.ErrorCode == RESULT_ALREADYCOMPLETE || result.ErrorCode == RESULT_DUPLICATE)
                    {
                        // The open task is uploaded but kept in the queue, so it is posted again
                        // later. If the item has no Task, the comparison with null is true and its
                        // data is cleared.
                        if (currentItemId == null || Convert.ToInt32(currentItemId) != uitem?.Task?.TaskID)
                        {
                            // remove the upload data
                            Logger.LogInfo(CLASSNAME, "UploadSync", "Data uploaded successfully, clearing local data");
                            Logger.MessageTaskLogger(LogLevel.Info, CLASSNAME, "UploadSync", uitem?.Task?.TaskID ?? default(int), $"ErrorCode : {result.ErrorCode}_" + uitem.ToJson());
                            TMSyncData.DeleteUploadItemData(uitem);
                            TMSyncData.DeleteAssociatedFiles(uitem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one item is logged and the loop continues with the next.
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
            // Nothing is done for a null or empty list.
            if (taskIds == null || taskIds.Length == 0)
                return;

            Logger.LogInfo(CLASSNAME, "RemoveDeletedTasks", "Tasks to be removed", taskIds);

            if (currentTaskId != null)
            {
                var tid = Convert.ToInt32(currentTaskId);
                // Example: ids [2, 5] with current task 5 become [2], so the task the user has
                // open is kept.
                taskIds = taskIds.Where(x => x != tid).ToArray();
            }

            foreach (var tid in taskIds)
            {
                // A queued upload item means its data and files are deleted. Without one, only the
                // stored data for the id is deleted.
                var uitem = AppSettings.SyncData.GetUploadItem(tid);

                if (uitem != null)
                {
                    var u = (UploadTMItem)uitem;
                    TMSyncData.DeleteUploadItemData(u);
                    TMSyncData.DeleteAssociatedFiles(u);
                }
                else
                {
                    TMSyncData.DeleteUploadItemData(tid);
                }
            }
        }

        #endregion
    }
}
