/*
 * Keeps a local SQL database in step with a sync server for tasks, assets and their lookup data.
 * InsertDownloadedData writes a downloaded batch into the local tables. GetUploadData gathers
 * completed asset tasks into UploadLvmItem objects, each with its asset, photos as base 64, notes,
 * responses, attributes and samples, and adds unsynced no-access attempts, signatures and asset
 * requests. Once data has gone up, the DeleteUploadItemData overloads and DeleteAssociatedFiles
 * remove the local rows and picture files. All database work goes through DataService with SQL
 * text built by string interpolation, and many queries treat a null result list as no rows.
 */
using System;
using CalveLix.Models;

using CalveLix.Shared;
using CalveLix.Shared.Sync;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.LMV;
using System.Collections.Generic;
using System.Linq;
using CalveLix.Shared.Models.SharedLmvTM;
using CalveLix.Models.Sync;
using CalveLix.Shared.Data.SharedLmvTM;
using System.IO;
using System.Text;
using AssetRequest = CalveLix.Shared.Models.LMV.AssetRequest;
using UploadAsset = CalveLix.Shared.Models.LMV.UploadAsset;

namespace CalveLix.Data
{
    /// <summary>
    /// HasPendingUploads, HasIncompleteAudit, GetUploadItem and UploadItems are the only instance
    /// members. The class keeps no fields, so every call works straight on the database.
    /// </summary>
    public class LvmSyncData : ISyncData<object>
    {
        #region DownloadAsync
        /// <summary>
        /// Each task brings its own asset, asset entity mapping, site and building, and these are
        /// inserted with INSERT OR IGNORE, so rows already present keep their local values. The
        /// lookup lists further down use INSERT OR REPLACE, so a later download overwrites them
        /// with the server's copy. Text values pass through OverrideSingleQuote before going
        /// between quotes, and nullable values go through DefaultSql.
        /// </summary>
        public static void InsertDownloadedData(DownloadLvmItems download)
        {
            foreach (var mappedTask in download.Tasks)
            {
                // When this insert conflicts with a row already present, OR IGNORE skips it, so
                // the local copy of that task keeps its state.
                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Task (TaskID, OrgID, EntityID, TaskStatusID, Priority, DueDate, DueTime, TaskPlanTitle, TaskDescription) VALUES ({mappedTask.TaskID}, {mappedTask.OrgID}, {mappedTask.EntityID}, {mappedTask.TaskStatusID.DefaultSql()}, {mappedTask.Priority.DefaultSql()}, '{mappedTask.DueDate}', '{mappedTask.DueTime.OverrideSingleQuote()}', '{mappedTask.TaskTitle.OverrideSingleQuote()}', '{mappedTask.TaskDescription.OverrideSingleQuote()}');");

                // Each task's asset entity is mapped with type 'A'. Building entities get their
                // own 'B' rows in the grouping loop below.
                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Map_Entity (EntityID, AssetID, EntityType, BuildingID) VALUES ({mappedTask.MappedAssetEntity.EntityID}, {mappedTask.MappedAssetEntity.AssetID}, 'A', '{mappedTask.MappedAssetEntity.Asset.Building.BuildingID}');");

                // Flag is written as 0 for every asset inserted here.
                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Asset (AssetID, Name,	Barcode, BuildingID, AssetTypeID, AssetSpaceID, Description, FurtherComments, Flag, AssetAreaID) VALUES ({mappedTask.MappedAssetEntity.Asset.AssetID.DefaultSql()}, '{mappedTask.MappedAssetEntity.Asset.AssetName.OverrideSingleQuote().DefaultSql()}', '{mappedTask.MappedAssetEntity.Asset.Barcode.OverrideSingleQuote().DefaultSql()}', {mappedTask.MappedAssetEntity.Asset.Building.BuildingID.DefaultSql()}, {mappedTask.MappedAssetEntity.Asset.AssetTypeID.DefaultSql()}, {mappedTask.MappedAssetEntity.Asset.AssetSpaceID.DefaultSql()}, '{mappedTask.MappedAssetEntity.Asset.Description.OverrideSingleQuote().DefaultSql()}', '{mappedTask.MappedAssetEntity.Asset.FurtherComments.OverrideSingleQuote().DefaultSql()}', 0, {mappedTask.MappedAssetEntity.Asset.AssetAreaID.DefaultSql()});");

                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Site (SiteID, SiteName, BuildingID) VALUES ({mappedTask.MappedAssetEntity.Asset.Building.Site.SiteID}, '{mappedTask.MappedAssetEntity.Asset.Building.Site.SiteName.OverrideSingleQuote()}',{mappedTask.MappedAssetEntity.Asset.BuildingID});");

                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Building (BuildingID, AddressLine1, AddressLine2, City, Postcode, LongLat, SiteID) VALUES ({mappedTask.MappedAssetEntity.Asset.Building.BuildingID}, '{mappedTask.MappedAssetEntity.Asset.Building.AddressLine1.OverrideSingleQuote()}', '{mappedTask.MappedAssetEntity.Asset.Building.AddressLine2.OverrideSingleQuote()}', '{mappedTask.MappedAssetEntity.Asset.Building.City.OverrideSingleQuote()}', '{mappedTask.MappedAssetEntity.Asset.Building.Postcode.OverrideSingleQuote()}', '{mappedTask.MappedAssetEntity.Asset.Building.LongLat}', {mappedTask.MappedAssetEntity.Asset.Building.Site.SiteID});");
            }

            // Tasks are grouped by their building's entity id, so the 'B' mapping is inserted once
            // per building rather than once per task. For example, three tasks on two assets in
            // the same building form one group and give one row.
            var groupByBuilding = download.Tasks.AsEnumerable().GroupBy(x => x.MappedAssetEntity.Asset.Building.BuildingEntityID);
            foreach (var groupBuild in groupByBuilding)
            {
                // FirstOrDefault cannot yield null here, because every group from GroupBy holds at
                // least one task. That task's building supplies the BuildingID, and AssetID is 0
                // because a building entity has no asset.
                DataService.ExecuteNonQuery($@"INSERT OR IGNORE INTO Map_Entity (EntityID, AssetID, EntityType, BuildingID) VALUES ({groupBuild.Key}, 0, 'B', '{groupBuild.FirstOrDefault().MappedAssetEntity.Asset.Building.BuildingID}');");
            }

            // From here on each reference row replaces any existing row with the same key, so the
            // server's latest values win.
            foreach (var mapTaskObs in download.MapTaskObservations)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Map_TaskObservation (TaskObsID, TaskID, ObservationID) VALUES ({mapTaskObs.TaskObsID}, {mapTaskObs.TaskID}, {mapTaskObs.ObservationID});");
            }
            foreach (var attVal in download.AssetAttributeValues)
            {
                DataService.ExecuteNonQuery($@"INSERT OR REPLACE INTO Asset_AttributeValue (AttributeValueID, AttributeID, AttributeName, AssetID) VALUES ({attVal.AttributeValueID}, {attVal.AssetAttributeID}, '{attVal.AttributeName.OverrideSingleQuote()}', {attVal.AssetID});");
            }
            foreach (var assetObs in download.AssetObservation)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Observation (ObservationID, Observation, ResponseList, AssetTypeID, OrgID) VALUES ({assetObs.ObservationID}, '{assetObs.Observation.OverrideSingleQuote()}', '{assetObs.ResponseList.OverrideSingleQuote()}', {assetObs.AssetTypeID}, {assetObs.OrgID});");
            }
            foreach (var lookup in download.OrgLookups)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Org (OrgID, CompanyName, Address, Postcode, Country) VALUES ({lookup.OrgID}, '{lookup.CompanyName.OverrideSingleQuote()}', '{lookup.Address.OverrideSingleQuote()}', '{lookup.PostCode.OverrideSingleQuote()}', '{lookup.Country.OverrideSingleQuote()}');");
            }
            foreach (var docType in download.SysDocumentType)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_DocumentType (DocumentTypeID, DocumentTypeName, DocumentCategoryID) VALUES ({docType.DocumentTypeID}, '{docType.DocumentTypeName.OverrideSingleQuote()}', {docType.DocumentCategoryID});");
            }
            foreach (var entSchem in download.EntitySchematic)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Entity_Schematic (EntitySchematicID, EntitySchematicName, OrgID) VALUES ({entSchem.EntitySchematicID}, '{entSchem.EntitySchematicName.OverrideSingleQuote()}', {entSchem.OrgID.DefaultSql()});");
            }
            foreach (var reason in download.NoAccessReason)
            {
                DataService.ExecuteNonQuery($@"INSERT OR REPLACE INTO Sys_NoAccessReasons (ReasonID, ReasonDescription) VALUES ({reason.ReasonID}, '{reason.ReasonDescription.OverrideSingleQuote()}');");
            }
            foreach (var assetSpace in download.AssetSpace)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Space (AssetSpaceID, AssetSpaceName, OrgID, AssetAreaID) VALUES ({assetSpace.AssetSpaceID}, '{assetSpace.AssetSpaceName.OverrideSingleQuote()}',{assetSpace.OrgID.DefaultSql()}, {assetSpace.AssetAreaID});");
            }
            foreach (var assetSample in download.AssetSample)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Sample (SampleID, AnalysisTypeID, AssetID, SampleResultID, DateOfResult, DateofSample) VALUES ({assetSample.SampleID}, {assetSample.AnalysisTypeID},{assetSample.AssetID}, {assetSample.SampleResultID}, '{assetSample.DateOfResult}','{assetSample.DateOfSample}');");
            }

            foreach (var assetType in download.AssetType)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Type (AssetTypeID, AssetTypeName, OrgID, AssetCategoryName, AssetCategoryID) VALUES ({assetType.AssetTypeID}, '{assetType.AssetTypeName.OverrideSingleQuote()}',{assetType.OrgID.DefaultSql()}, '{assetType.AssetCategoryName.OverrideSingleQuote()}', {assetType.AssetCategoryID.DefaultSql()});");
            }

            foreach (var assetArea in download.AssetArea)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Area (AssetAreaID, AssetAreaName, BuildingID, OrgID) VALUES ({assetArea.AssetAreaID}, '{assetArea.AssetAreaName.OverrideSingleQuote()}', {assetArea.BuildingID},{assetArea.OrgID});");
            }

        }
        #endregion
        #region Upload logic              
        /// <summary>
        /// Reports whether anything is waiting to go up: an asset request, a no-access attempt or a
        /// completed task. The UNION mixes ids from three tables, but only the count is used, so
        /// whether the ids collide doesn't matter. A null result from ExecuteQuery counts as
        /// nothing pending.
        /// </summary>
        public bool HasPendingUploads()
        {
            List<int> assetRequests = DataService.ExecuteQuery<int>("SELECT AssetRequestID FROM Asset_Request UNION SELECT NoAccessID FROM Task_NoAccess UNION SELECT TaskID FROM Task WHERE Completed IS NOT NULL");
            if (assetRequests == null)
                return false;
            return assetRequests.Count() > 0;
        }

        /// <summary>
        /// An audit counts as incomplete when a task has a Started value but no Completed value.
        /// One such task is enough to return true.
        /// </summary>
        public bool HasIncompleteAudit()
        {
            return DataService.ExecuteScalar<int>("SELECT COUNT(TaskID) FROM Task WHERE Started IS NOT NULL AND Completed IS NULL;") > 0;
        }

        #region Delete logic
        #endregion
        /// <summary>
        /// Returns the id of every local task, or an empty array when the query returns null.
        /// </summary>
        public static int[] GetTaskIds()
        {
            var tasks = DataService.ExecuteQuery<TaskTable>("SELECT * FROM Task");

            if (tasks == null)
                tasks = new List<TaskTable>();

            return tasks.Select(x => x.TaskID).ToArray();
        }

        /// <summary>
        /// With a non-zero id, no-access attempts are not loaded, but signatures and asset requests
        /// still are. If the id matches no asset task, the item returned can hold only asset
        /// requests. The result is null when nothing was built.
        /// </summary>
        public object GetUploadItem(int id)
        {
            return GetUploadData(id).FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the full upload list on every read, so reading it twice runs every query twice.
        /// </summary>
        public List<object> UploadItems
        {
            get
            {
                return GetUploadData();
            }
        }

        /// <summary>
        /// The asset id is looked up first because its Map_Entity join needs the Task row, which
        /// the deletes below remove. A null query result gives 0, which skips the status step.
        /// </summary>
        public static void DeleteUploadItemData(int taskId)
        {
            var assetId = DataService.ExecuteQuery<IntCast>($"SELECT AssetID AS PropInt FROM Map_Entity ME JOIN Task T ON ME.EntityID = T.EntityID AND T.TaskID = {taskId};")?[0].PropInt ?? 0;
            // Responses are deleted before Map_TaskObservation because their subquery finds them
            // through those mapping rows. In the reverse order the responses would be left behind.
            DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN ( SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {taskId} );");
            DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {taskId} ");
            DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {taskId};");
            if (assetId != 0)
            {
                // The tasks still on the asset decide its new status. With none left, the status
                // becomes 0.
                var taskViews = AssetTask.GetTasks(assetId);
                var statusID = 0;
                if (taskViews.Count != 0)
                {
                    statusID = DetermineTaskStatus(taskViews);
                }
                // AssetsData.GetAssetByID may give null, and then no status is written.
                var asset = AssetsData.GetAssetByID(assetId);
                if (asset != null)
                {
                    asset.AssetStatusID = statusID;
                    AssetsData.UpdateAsset(asset);
                }
            }
        }


        /// <summary>
        /// Removes everything one UploadLvmItem carried, in the shape GetUploadData builds it:
        /// attempts, signatures, asset requests, and a task with its associated tasks. Each section
        /// runs only when its part of the item is non-null, so items holding only attempts or only
        /// requests are handled as well.
        /// </summary>
        public static void DeleteUploadItemData(UploadLvmItem item)
        {
            if (item.Attempts != null)
            {
                foreach (var attempt in item.Attempts)
                {
                    // The attempt's Map_Task_NoAccess rows are keyed by the same NoAccessID and go
                    // with it.
                    DataService.ExecuteNonQuery($"DELETE FROM Task_NoAccess WHERE NoAccessId = {attempt.NoAccessID} ");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_Task_NoAccess WHERE NoAccessId = {attempt.NoAccessID};");
                    // Tag is placed straight inside IN (...), so it holds one task id or a
                    // comma-separated list of them. An attempt marked as no access removes those
                    // tasks and their observation mappings. Any other attempt lowers their attempt
                    // count by one.
                    if (attempt.MarkNoAccess)
                    {
                        DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID IN ({attempt.Tag});");
                        DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID IN ({attempt.Tag});");
                    }
                    else
                    {
                        // The AttemptCount != 0 condition keeps the count from dropping below
                        // zero, so a task at 0 stays at 0.
                        DataService.ExecuteNonQuery($"UPDATE Task SET AttemptCount = AttemptCount - 1 WHERE AttemptCount != 0 AND TaskID IN ({attempt.Tag});");
                    }
                }
            }

            if (item.Signatures != null)
            {
                foreach (var signature in item.Signatures)
                {
                    DataService.ExecuteNonQuery($"DELETE FROM Signature WHERE SignatureID = {signature.SignatureID} ");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_Signature_Task WHERE SignatureID = {signature.SignatureID};");
                }
            }

            if (item.AssetRequests != null)
            {
                foreach (var request in item.AssetRequests)
                {
                    DataService.ExecuteNonQuery($"DELETE FROM Asset_Request WHERE AssetRequestID = {request.AssetRequestID}");
                }
            }

            if(item.Task != null)
            {
                // Photos and notes with TaskID 0 go along with this task's own. Attachments and
                // entity no-access rows are removed for the whole entity, whatever their task.
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {item.Task.TaskID} OR TaskID = 0 ) ;");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Attachment WHERE EntityID = {item.Task.Asset.EntityID};");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_NoAccess WHERE EntityID = {item.Task.Asset.EntityID};");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {item.Task.TaskID} OR TaskID = 0 ) ;");
                // Attribute values and samples belong to the asset rather than the task, so all of
                // them for this asset are removed.
                DataService.ExecuteNonQuery($"DELETE FROM Asset_AttributeValue WHERE AssetID = {item.Task.Asset.AssetID};");
                DataService.ExecuteNonQuery($"DELETE FROM Asset_Sample WHERE AssetID = {item.Task.Asset.AssetID};");
                // As in the id overload, responses are deleted before their Map_TaskObservation
                // rows because the subquery reads those rows.
                DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN (SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {item.Task.TaskID});");
                DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {item.Task.TaskID} ");
                DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {item.Task.TaskID};");
                // AssociatedTasks are the other completed tasks on the same entity that
                // GetUploadData packed into this item, and each is cleared the same way.
                // GetUploadData sets this to an empty array when there are none, so then the loop
                // does nothing.
                foreach (var task in item.Task.AssociatedTasks)
                {
                    DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {task.TaskID} OR TaskID = 0 ) ;");
                    DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {task.TaskID} OR TaskID = 0 ) ;");
                    DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN (SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {task.TaskID});");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {task.TaskID} ");
                    DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {task.TaskID};");
                }
               
                // For items built by GetUploadData, item.Task.EntityID and
                // item.Task.Asset.EntityID are equal, because one is copied into the other. With
                // no task left on the entity, the asset and its mapping are removed, and the
                // building too once no asset points at it. Otherwise the asset stays and only its
                // status is recomputed.
                if (DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Task WHERE EntityID = {item.Task.EntityID}") == 0)
                {
                    DataService.ExecuteNonQuery($"DELETE FROM Asset WHERE AssetID = {item.Task.Asset.AssetID};");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_Entity WHERE EntityID = {item.Task.Asset.EntityID};");
                    // This count runs after the asset delete above, so the building goes only when
                    // that asset was its last one.
                    if (DataService.ExecuteScalar<int>($"SELECT COUNT(BuildingID) FROM Asset WHERE BuildingID = {item.Task.Asset.BuildingID};") == 0)
                    {
                        DataService.ExecuteNonQuery($"DELETE FROM Building WHERE BuildingID = {item.Task.Asset.BuildingID};");
                    }
                }
                else
                {
                    var taskViews = AssetTask.GetTasks(item.Task.AssetID);
                    // Same status recomputation as in the id overload, applied to an asset that
                    // still has tasks.
                    var statusID = 0;
                    if (taskViews.Count != 0)
                    {
                        statusID = DetermineTaskStatus(taskViews);
                    }
                    var asset = AssetsData.GetAssetByID(item.Task.AssetID);
                    if (asset != null)
                    {
                        asset.AssetStatusID = statusID;
                        AssetsData.UpdateAsset(asset);
                    }
                }
            }
            
        }

        /// <summary>
        /// Uses only the photo file names held in the item, so it needs the item as GetUploadData
        /// filled it. Photos dropped by CleanPhotos for having no content are not in these arrays,
        /// and their files are not touched here.
        /// </summary>
        public static void DeleteAssociatedFiles(UploadLvmItem item)
        {
            if (item.Task != null)
            {
                foreach (var photo in item.Task.Asset.Photos)
                {
                    try
                    {
                        // File.Delete does nothing for a file that is already gone, so the catch
                        // only swallows other errors, such as a missing folder or a file in use.
                        File.Delete(Path.Combine(AppSettings.PicturesPath, photo.ImageName));
                    }
                    catch { /* Doesn't matter it will cleanup when called again */ }
                }
            }
            if (item.Attempts != null)
            {
                foreach (var attempt in item.Attempts)
                {
                    foreach (var photo in attempt.Photos)
                    {
                        try
                        {
                            File.Delete(Path.Combine(AppSettings.PicturesPath, photo.ImageName));
                        }
                        catch { /* Doesn't matter it will cleanup when called again */ }
                    }
                }
            }
        }
        #endregion

        #region Upload Helpers

        /// <summary>
        /// Grabs the upload data for the completed tasks and returns these in the format for the syncsystem with all 
        /// the items related to those tasks including the assets and photos. Photos are converted to base 64
        /// </summary>
        /// <param name="taskId">The id of the task to get; if the id is 0 then it will get all the tasks which are completed
        /// together with the unsynced attempts. Attempts are not grabbed when a task id is given</param>
        /// <returns>Returns a list of the upload items which will be sent to the sync server</returns>
        private static List<object> GetUploadData(int taskId = 0)
        {
            // The list holds only UploadLvmItem objects even though it is typed as object. The
            // casts further down depend on that.
            var returnItems = new List<object>();
            
            // Selects one row per asset task: every completed task when taskId is 0, or just the
            // given id. Associated counts the other tasks on the same entity, and
            // AssociatedNotComplete counts those among them not yet completed. The LEFT JOIN
            // leaves Signature null when the task has no TaskSignatures row, and the EntityType =
            // 'A' filter keeps building mappings out.
            var tasks = DataService.ExecuteQuery<UploadLvmTaskItem>(
                    "SELECT t.TaskID, t.TaskStatusID, t.EntityID, t.Started, t.Completed, t.CompletionComment AS CompletionComments, me.AssetID, (SELECT COUNT(t1.TaskId) FROM Task t1 WHERE t1.EntityId = t.EntityID AND t1.taskid IS NOT t.taskid) AS Associated,(SELECT COUNT(t1.TaskId) FROM Task t1 WHERE t1.EntityId = t.EntityID AND Completed IS NULL and t1.taskid is not t.taskid) AS AssociatedNotComplete, ts.SignatureBase AS Signature FROM Task t JOIN Map_Entity me ON me.EntityID = t.EntityID LEFT JOIN TaskSignatures ts ON ts.TaskID = t.TaskID WHERE " +
                        (taskId != 0 ? "t.TaskID=" + taskId : "t.Completed IS NOT NULL")
                    + " AND EntityType = 'A';");

            var attempts = new List<Attempts>();

            // Attempts are gathered only for the full upload. With a specific id the list stays
            // empty.
            if (taskId == 0)
            {
                // Only attempts not yet marked as synced are picked up.
                attempts = DataService.ExecuteQuery<Attempts>(
                    "SELECT NoAccessID, EntityID, ReasonID, TimeStamp, Comment, Tag, MarkNoAccess, SignatureBase, SignedPerson FROM Task_NoAccess WHERE IsSynced = 0");
            }

            if (attempts != null && attempts.Count != 0)
            {
                FormateAttempts(attempts);
            }

            // Every local signature and asset request is loaded whatever taskId is. Further down
            // they are attached to a single upload item.
            var signatures = DataService.ExecuteQuery<Signatures>("SELECT SignatureID, SignatureBase, SignedPerson, SignedDatetime FROM Signature");

            if (signatures != null && signatures.Count != 0)
            {
                FormateSignature(signatures);
            }

            var assetRequests = DataService.ExecuteQuery<AssetRequest>("SELECT AssetRequestID, AssetID, Barcode, RequestedDatetime FROM Asset_Request");

            // Attempts and asset requests still have to go up when there are no tasks. The
            // branches below put whichever of the two is non-empty into one item, so this path
            // returns zero or one item.
            if (tasks == null || tasks.Count == 0)
            {
                if (attempts != null && attempts.Count != 0 && assetRequests != null && assetRequests.Count != 0)
                {
                    returnItems.Add(new UploadLvmItem
                    {
                        Attempts = attempts.ToArray(),
                        AssetRequests = assetRequests.ToArray()
                    });
                }
                else
                {
                    if (attempts != null && attempts.Count != 0)
                    {
                        returnItems.Add(new UploadLvmItem
                        {
                            Attempts = attempts.ToArray()
                        });
                    }

                    if (assetRequests != null && assetRequests.Count != 0)
                    {
                        returnItems.Add(new UploadLvmItem
                        {
                            AssetRequests = assetRequests.ToArray()
                        });
                    }
                }

                return returnItems;
            }

            // Each task not already covered becomes one item holding the task, its completed
            // associated tasks and its asset with everything attached. AlreadyInList keeps a task
            // from being sent twice. For example, with completed tasks 5 and 6 on one entity, task
            // 5's item takes 6 as associated, and 6 is skipped when its turn comes.
            foreach (var item in tasks)
            {
                if (!AlreadyInList(returnItems, item.TaskID))
                {
                    // IS NOT serves as the inequality test here, as it does in the main query.
                    var associatedTasks = DataService.ExecuteQuery<UploadTaskItem>(
                        $"SELECT t1.TaskId, TaskStatusId, EntityId, Started, Completed, CompletionComment, ts.SignatureBase AS Signature FROM Task t1 LEFT JOIN TaskSignatures ts ON ts.taskid = t1.taskid WHERE t1.Completed IS NOT NULL AND t1.EntityId = {item.EntityID} AND t1.taskid IS NOT {item.TaskID}");
                    item.AssociatedTasks = associatedTasks != null ? associatedTasks.ToArray() : new UploadTaskItem[0];



                    var asset = DataService.ExecuteQuery<UploadAsset>(
                        $"SELECT a.AssetID, b.BuildingID, a.AssetTypeID, a.Barcode, a.Description, a.Name, a.FurtherComments, a.AssetAreaID, b.LongLat " +
                        $"FROM Asset a " +
                        $"INNER JOIN Building b ON a.BuildingID = b.BuildingID " +
                        $"WHERE AssetID = {item.AssetID}").FirstOrDefault();

                    // EntityID is copied from the task so that the delete code can reach the
                    // entity through item.Task.Asset.
                    asset.EntityID = item.EntityID;

                    // A FurtherComments holding the literal text "null" is sent as a real null.
                    if(asset.FurtherComments == "null")
                    {
                        asset.FurtherComments = null;
                    }

                    // TaskIDs always starts with this task's id, so the IsNullOrEmpty checks below
                    // never drop the filter, and every query gets an IN list.
                    string taskIds = TaskIDs(item);

                    var noAccess = DataService.ExecuteQuery<UploadEntityNoAccess>(
                            $"SELECT NoAccessID, EntityID, ReasonID, Timestamp, Comment FROM Entity_NoAccess WHERE EntityID = {item.EntityID}");

                    // Photo rows are read without content. ImageContent is filled from the files
                    // further down.
                    var photos = DataService.ExecuteQuery<UploadEntityPhoto>(
                        $"SELECT ImageFileName AS ImageName, ImageExtension AS ImageType , Timestamp AS TimeStamp ,Null  AS ImageContent FROM Entity_Photo WHERE {(taskIds.IsNullOrEmpty() ? string.Empty : " TaskID IN (" + taskIds + ")")} AND EntityID  = {item.EntityID}");

                    var notes = DataService.ExecuteQuery<UploadEntityNote>(
                        $"SELECT NoteID, EntityID, Note, Timestamp FROM Entity_Note WHERE {(taskIds.IsNullOrEmpty() ? string.Empty : "TaskID IN (" + taskIds + ")")} AND EntityID = {item.EntityID}");

                    // Responses are matched through Map_TaskObservation to any of the collected
                    // task ids and limited to this asset.
                    var responses = DataService.ExecuteQuery<UploadAssetResponse>($"SELECT ar.TaskObsID, Response AS ResponseJson, RagResult FROM Asset_Response ar INNER JOIN Map_TaskObservation mto ON mto.TaskObsID = ar.TaskObsID WHERE TaskID IN ({taskIds}) AND AssetID = {asset.AssetID};");

                    var attributes = DataService.ExecuteQuery<UploadAssetAttributeValue>($"SELECT AttributeID AS AssetAttributeID, AttributeValue, AssetID FROM Asset_AttributeValue WHERE AssetID = {item.AssetID}");

                    var samples = DataService.ExecuteQuery<UploadAssetSample>($"SELECT SampleID, AssetID, AnalysisTypeID, DateOfSample, SampleResultID, DateOfResult FROM Asset_Sample WHERE AssetID = {item.AssetID}");

                    // Only the first no-access row for the entity is used, and only when IsSet()
                    // returns true. Otherwise NoAccess is null.
                    asset.NoAccess = noAccess != null && noAccess[0].IsSet() ?  noAccess[0] : null;
                    // Null query results become empty arrays, so all five lists always reach the
                    // item as arrays.
                    asset.Photos = photos != null ? photos.ToArray() : new UploadEntityPhoto[0];
                    asset.Notes = notes != null ? notes.ToArray() : new UploadEntityNote[0];
                    asset.AssetResponses = responses != null ? responses.ToArray() : new UploadAssetResponse[0];
                    asset.AttributeValues = attributes != null ? attributes.ToArray() : new UploadAssetAttributeValue[0];
                    asset.AssetSamples = samples != null ? samples.ToArray() : new UploadAssetSample[0];

                    // The overall RAG is worked out from the responses just attached.
                    asset.RAG = DetermineRAGResult(asset.AssetResponses);

                    // Each photo is read from disk as base 64, and photos whose content comes back
                    // null or empty are dropped and counted. For example, 4 photos with 1 empty
                    // give 3 photos sent and a MissedPhotoCount of 1.
                    if (asset.Photos != null && asset.Photos.Any())
                    {
                        for (int i = 0; i < asset.Photos.Length; i++)
                        {
                            asset.Photos[i].ImageContent = asset.Photos[i].ImageName.GetImagePath().ConvertPictureToBase64();
                        }
                        var photosCleaned = CleanPhotos(asset.Photos);
                        asset.MissedPhotoCount = asset.Photos.Length - photosCleaned.Length;
                        asset.Photos = photosCleaned;
                        }

                    item.Asset = asset;
                    returnItems.Add(new UploadLvmItem
                    {
                        Task = item
                    });
                }
            }


            // Attempts, signatures and asset requests go on the first item only, so each is sent
            // once per upload. returnItems[0] exists here: tasks is non-empty, and its first task
            // cannot already be in an empty list, so the loop always adds at least one item.
            if (attempts != null && attempts.Count != 0)
            {
                ((UploadLvmItem)returnItems[0]).Attempts = attempts.ToArray();
            }

            if (signatures != null && signatures.Count != 0)
            {
                ((UploadLvmItem)returnItems[0]).Signatures = signatures.ToArray();
            }

            if (assetRequests != null && assetRequests.Count != 0)
            {
                ((UploadLvmItem)returnItems[0]).AssetRequests = assetRequests.ToArray();
            }


            return returnItems;
        }

        /// <summary>
        /// Populates the signatures with the list of task ids which this signature can affect on the server
        /// </summary>
        /// <param name="signatures">The list of signatures to populate with task id's and is returned by modifying the reference</param>
        private static void FormateSignature(List<Signatures> signatures)
        {
            foreach (var item in signatures)
            {
                // A signature with no mapping rows gets an empty TaskIDs array rather than null.
                var taskIds = DataService.ExecuteQuery<IntCast>($"SELECT TaskID AS PropInt FROM Map_Signature_Task WHERE SignatureID = {item.SignatureID}");
                item.TaskIDs = taskIds != null ? taskIds.Select(x => x.PropInt).ToArray() : new int[0];
            }
        }

        /// <summary>
        /// Populates the attempts with photos for each attempt to send
        /// </summary>
        /// <param name="attempts">The attempts to formate with photos and modifed by reference</param>
        private static void FormateAttempts(List<Attempts> attempts)
        {
            foreach (var item in attempts)
            {
                // Photos taken for an attempt are found by the attempt's NoAccessID in the TaskID
                // column of Entity_Photo, limited to the attempt's entity.
                var photos = DataService.ExecuteQuery<UploadEntityPhoto>($"SELECT ImageFileName AS ImageName, ImageExtension AS ImageType, Timestamp AS TimeStamp, Null AS ImageContent FROM Entity_Photo WHERE EntityID = {item.EntityID} AND TaskID = {item.NoAccessID}");
                item.Photos = photos != null ? photos.ToArray() : new UploadEntityPhoto[0];
                if (item.Photos != null && item.Photos.Any())
                {
                    for (int i = 0; i < item.Photos.Length; i++)
                    {
                        item.Photos[i].ImageContent = item.Photos[i].ImageName.GetImagePath().ConvertPictureToBase64();
                    }
                    // As with asset photos, empty ones are dropped and counted in
                    // MissedPhotoCount.
                    var photosCleaned = CleanPhotos(item.Photos);
                    item.MissedPhotoCount = item.Photos.Length - photosCleaned.Length;
                    item.Photos = photosCleaned;
                }
            }
        }

        /// <summary>
        /// Loops through the return items checking if the id has already been included in the return items if so it will return true
        /// </summary>
        /// <param name="returnItems">The list of items to check</param>
        /// <param name="findId">The id which will be check for already being included</param>
        /// <returns>True if included false if not</returns>
        private static bool AlreadyInList(List<object> returnItems, int findId)
        {
            // Each item is cast to UploadLvmItem and its Task is read. This holds because the only
            // caller adds items built with a Task, after the no-task path has already returned.
            foreach (var item in returnItems)
            {
                if (((UploadLvmItem)item).Task.TaskID == findId)
                {
                    return true;
                }
                foreach (var task in ((UploadLvmItem)item).Task.AssociatedTasks)
                {
                    if (task.TaskID == findId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the indexes of photos with null or empty content, then removes them from the
        /// highest index down. For example, with empty photos at 1 and 3 of five, index 3 goes
        /// first and then 1, leaving three photos.
        /// </summary>
        private static UploadEntityPhoto[] CleanPhotos(UploadEntityPhoto[] photos)
        {
            var removeKeys = new List<int>();
            for (int i = 0; i < photos.Length; i++)
            {
                if (photos[i].ImageContent == null || photos[i].ImageContent.Length == 0)
                {
                    removeKeys.Add(i);
                }
            }

            // Reversing puts the indexes in descending order. Removing index 1 first would shift
            // the photo at 3 down to 2, and the wrong photo would then be removed.
            removeKeys.Reverse();
            foreach (var key in removeKeys)
            {
                photos = photos.RemoveAt(key);
            }

            return photos;
        }

        /// <summary>
        /// Determines the overall rag result for the asset based on the responses to tasks
        /// if any red its red
        /// if any amber (and no reds) its amber
        /// otherwise greeen
        /// </summary>
        /// <param name="responses">The array of responses</param>
        /// <returns>The rag for the asset on the upload item</returns>
        private static string DetermineRAGResult(UploadAssetResponse[] responses)
        {
            // Red is never downgraded and Amber only replaces Green, so the order of responses
            // doesn't matter: Amber, Red, Green gives Red. An empty array gives Green.
            var rag = "Green";

            foreach (var response in responses)
            {
                if (response.RagResult == "Red")
                {
                    rag = "Red";
                }
                else if (response.RagResult == "Amber" && rag == "Green")
                {
                    rag = "Amber";
                }
            }

            return rag;
        }

        /// <summary>
        /// Determines the overall task status for the current asset based on the statuses of the tasks on the asset in question
        /// </summary>
        /// <param name="responses">The tasks on the asset</param>
        /// <returns>The status id to send up the status</returns>
        private static int DetermineTaskStatus(List<TaskView> responses)
        {
            // The first CompletedWithNoAccess or Process status ends the loop at once, and as soon
            // as both a Completed and a NotStarted have been seen the result is Process. The
            // outcome can therefore depend on order: Completed, NotStarted, CompletedWithNoAccess
            // gives Process, while the same list with CompletedWithNoAccess first gives
            // CompletedWithNoAccess.
            var complete = 0;
            var incomplete = 0;
            foreach (var response in responses)
            {
                switch (response.TaskStatusID)
                {
                    case (int)TaskStatus.CompletedWithNoAccess:
                        return (int)TaskStatus.CompletedWithNoAccess;
                    case (int)TaskStatus.Completed:
                        complete += 1;
                        break;
                    case (int)TaskStatus.Process:
                        return (int)TaskStatus.Process;
                    case (int)TaskStatus.NotStarted:
                        incomplete += 1;
                        break;
                }
                if (complete != 0 && incomplete != 0)
                {
                    return (int)TaskStatus.Process;
                }
            }

            // NotStarted comes back only when every task was NotStarted. Anything else reaching
            // this point gives Completed, including statuses outside the four cases. An empty list
            // would give NotStarted, which both callers avoid by checking Count first.
            if (incomplete == responses.Count)
            {
                return (int)TaskStatus.NotStarted;
            }
            else
            {
                return (int)TaskStatus.Completed;
            }
        }

        /// <summary>
        /// Builds the comma-separated id list used inside the IN clauses, with the item's own id
        /// first. For example, task 5 with associated tasks 6 and 7 gives "5 ,6 ,7".
        /// AssociatedTasks must already be set, and the caller sets it beforehand.
        /// </summary>
        private static string TaskIDs(UploadLvmTaskItem item)
        {
            var taskIds = new StringBuilder($"{item.TaskID}");

            foreach (var task in item.AssociatedTasks)
            {
                taskIds.Append($" ,{task.TaskID}");
            }

            return taskIds.ToString();
        }

        #endregion
    }
}
