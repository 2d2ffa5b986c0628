/*
 * Moves task-management data between the local SQL store and sync payloads. InsertDownloadedData
 * writes a downloaded batch into local tables. GetUploadData builds UploadTMItem objects from
 * completed tasks, each with its asset, sibling tasks, photos, notes, responses, attribute values
 * and samples, plus any standalone signatures and asset requests; UploadItems and GetUploadItem
 * expose it. After an upload, DeleteUploadItemData removes the sent rows, then either recomputes
 * the asset's status or prunes the asset and building, and DeleteAssociatedFiles removes the photo
 * files. Every operation goes through static DataService calls with SQL built by string
 * interpolation, and the class holds no fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalveLix.Shared;
using CalveLix.Shared.Data.SharedLmvTM;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.SharedLmvTM;
using CalveLix.Shared.Models.TM;
using CalveLix.Shared.Sync;

namespace CalveLix.Data
{
    /// <summary>
    /// Implements ISyncData&lt;object&gt; with no state of its own. The instance members are thin
    /// wrappers over the static helpers, which read and write the database directly on every call.
    /// </summary>
    public class TMSyncData : ISyncData<object>
    {

        /// <summary>
        /// For each task, five rows are written with INSERT OR IGNORE: Task, Map_Entity, Asset,
        /// Site and Building. An existing row with the same key is left untouched, so Task columns
        /// such as Started and Completed, which this insert never sets, survive a re-download. The
        /// lookup collections that follow use INSERT OR REPLACE, so server values overwrite local
        /// ones.
        /// </summary>
        public static void InsertDownloadedData(DownloadTMItems download)
        {
            // Each task walks MappedAssetEntity.Asset.Building.Site. A null anywhere on that chain
            // throws, and the statements already run are not wrapped in a transaction here.
            // DueDate is first turned into text by interpolation, which gives an empty string for
            // null.
            foreach (var item in download.Tasks)
            {
                //Task
                DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Task (TaskID, OrgID, EntityID, TaskStatusID, Priority, DueDate, DueTime, TaskPlanTitle, TaskDescription) VALUES ({item.TaskID}, {item.OrgID}, {item.EntityID}, {item.TaskStatusID.DefaultSql()}, {item.Priority.DefaultSql()}, '{$"{item.DueDate}".OverrideSingleQuote()}', '{item.DueTime.OverrideSingleQuote()}', '{item.TaskTitle.OverrideSingleQuote()}', '{item.TaskDescription.OverrideSingleQuote()}');");

                //Map_Entity
                DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Map_Entity (EntityID, AssetID, EntityType, BuildingID) VALUES ({item.MappedAssetEntity.EntityID}, {item.MappedAssetEntity.AssetID}, 'A', {item.MappedAssetEntity.Asset.Building.BuildingID});");

                //Asset
                DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Asset (AssetID, Name,	Barcode, BuildingID, AssetTypeID, AssetSpaceID, Description, FurtherComments, Flag, AssetAreaID) VALUES ({item.MappedAssetEntity.Asset.AssetID.DefaultSql()}, '{item.MappedAssetEntity.Asset.AssetName.OverrideSingleQuote().DefaultSql()}', '{item.MappedAssetEntity.Asset.Barcode.OverrideSingleQuote().DefaultSql()}', {item.MappedAssetEntity.Asset.Building.BuildingID.DefaultSql()}, {item.MappedAssetEntity.Asset.AssetTypeID.DefaultSql()}, {item.MappedAssetEntity.Asset.AssetSpaceID.DefaultSql()}, '{item.MappedAssetEntity.Asset.Description.OverrideSingleQuote().DefaultSql()}', '{item.MappedAssetEntity.Asset.FurtherComments.OverrideSingleQuote().DefaultSql()}', 0, {item.MappedAssetEntity.Asset.AssetAreaID.DefaultSql()});");

                //Site
                DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Site (SiteID, SiteName, BuildingID) VALUES ({item.MappedAssetEntity.Asset.Building.Site.SiteID}, '{item.MappedAssetEntity.Asset.Building.Site.SiteName.OverrideSingleQuote()}',{item.MappedAssetEntity.Asset.BuildingID});");

                //Building
                DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Building (BuildingID, AddressLine1, AddressLine2, City, Postcode, LongLat, SiteID) VALUES ({item.MappedAssetEntity.Asset.Building.BuildingID}, '{item.MappedAssetEntity.Asset.Building.AddressLine1.OverrideSingleQuote()}', '{item.MappedAssetEntity.Asset.Building.AddressLine2.OverrideSingleQuote()}', '{item.MappedAssetEntity.Asset.Building.City.OverrideSingleQuote()}', '{item.MappedAssetEntity.Asset.Building.Postcode.OverrideSingleQuote()}', '{$"{item.MappedAssetEntity.Asset.Building.LongLat}".OverrideSingleQuote()}', {item.MappedAssetEntity.Asset.Building.Site.SiteID});");
            }

            // MapTaskObservation
            foreach (var item in download.MapTaskObservations)
            {
                // In SQLite, REPLACE deletes the conflicting row and inserts a new one. Any column
                // not listed here therefore goes back to its default rather than keeping its local
                // value.
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Map_TaskObservation (TaskObsID, TaskID, ObservationID) VALUES ({item.TaskObsID}, {item.TaskID}, {item.ObservationID});");
            }

            // Attribute definitions per asset. The AttributeValue column, which GetUploadData
            // later reads, is not in this column list. On a key conflict, the replaced row for
            // that AttributeValueID therefore does not keep a locally entered value.
            foreach (var item in download.AssetAttributeValues)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_AttributeValue (AttributeValueID, AttributeID, AttributeName, AssetID) VALUES ({item.AttributeValueID}, {item.AssetAttributeID}, '{item.AttributeName.OverrideSingleQuote()}', {item.AssetID});");
            }

            // Observation definitions per asset type. ResponseList is stored as the text it
            // arrives in.
            foreach (var item in download.AssetObservation)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Observation (ObservationID, Observation, ResponseList, AssetTypeID, OrgID) VALUES ({item.ObservationID}, '{item.Observation.OverrideSingleQuote()}', '{item.ResponseList.OverrideSingleQuote()}', {item.AssetTypeID}, {item.OrgID});");
            }

            // Organisation lookup rows, keyed by OrgID.
            foreach (var item in download.OrgLookups)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Org (OrgID, CompanyName, Address, Postcode, Country) VALUES ({item.OrgID}, '{item.CompanyName.OverrideSingleQuote()}', '{item.Address.OverrideSingleQuote()}', '{item.PostCode.OverrideSingleQuote()}', '{item.Country.OverrideSingleQuote()}');");
            }

            // Document type lookup, replaced wholesale per DocumentTypeID.
            foreach (var item in download.SysDocumentType)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_DocumentType (DocumentTypeID, DocumentTypeName, DocumentCategoryID) VALUES ({item.DocumentTypeID}, '{item.DocumentTypeName.OverrideSingleQuote()}', {item.DocumentCategoryID});");
            }

            // OrgID goes through DefaultSql, as it does for Asset_Space and Asset_Type, while
            // Asset_Area below writes OrgID raw.
            foreach (var item in download.EntitySchematic)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Entity_Schematic (EntitySchematicID, EntitySchematicName, OrgID) VALUES ({item.EntitySchematicID}, '{item.EntitySchematicName.OverrideSingleQuote()}', {item.OrgID.DefaultSql()});");
            }

            // No-access reasons keyed by ReasonID.
            foreach (var item in download.NoAccessReason)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Sys_NoAccessReasons (ReasonID, ReasonDescription) VALUES ({item.ReasonID}, '{item.ReasonDescription.OverrideSingleQuote()}');");
            }

            // Asset spaces link to an area through AssetAreaID.
            foreach (var item in download.AssetSpace)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Space (AssetSpaceID, AssetSpaceName, OrgID, AssetAreaID) VALUES ({item.AssetSpaceID}, '{item.AssetSpaceName.OverrideSingleQuote()}',{item.OrgID.DefaultSql()}, {item.AssetAreaID});");
            }

            // Both dates are interpolated into text before quoting, so the stored form is whatever
            // their default string conversion produces.
            foreach (var item in download.AssetSample)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Sample (SampleID, AnalysisTypeID, AssetID, SampleResultID, DateOfResult, DateofSample) VALUES ({item.SampleID}, {item.AnalysisTypeID},{item.AssetID}, {item.SampleResultID}, '{$"{item.DateOfResult}".OverrideSingleQuote()}','{$"{item.DateOfSample}".OverrideSingleQuote()}');");
            }

            // Asset types carry their category name and ID alongside.
            foreach (var item in download.AssetType)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Type (AssetTypeID, AssetTypeName, OrgID, AssetCategoryName, AssetCategoryID) VALUES ({item.AssetTypeID}, '{item.AssetTypeName.OverrideSingleQuote()}',{item.OrgID.DefaultSql()}, '{item.AssetCategoryName.OverrideSingleQuote()}', {item.AssetCategoryID.DefaultSql()});");
            }

            // Asset areas are tied to a building and an organisation.
            foreach (var item in download.AssetArea)
            {
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Area (AssetAreaID, AssetAreaName, BuildingID, OrgID) VALUES ({item.AssetAreaID}, '{item.AssetAreaName.OverrideSingleQuote()}', {item.BuildingID},{item.OrgID});");
            }
        }

        /// <summary>
        /// True when at least one asset request exists or any task has a Completed value. UNION
        /// removes duplicate IDs, which does not matter because only a count above zero is checked.
        /// </summary>
        public bool HasPendingUploads()
        {
            var result = DataService.ExecuteQuery<int>("SELECT AssetRequestID FROM Asset_Request UNION SELECT TaskID FROM Task WHERE Completed IS NOT NULL");

            // If ExecuteQuery returns null, the lifted comparison null > 0 evaluates to false, so
            // a null result counts as nothing pending.
            return result?.Count > 0;
        }

        public bool HasIncompleteAudit()
        {
            // An audit is incomplete when a task has been started but has no Completed value.
            return DataService.ExecuteScalar<int>("SELECT COUNT(TaskID) FROM Task WHERE Started IS NOT NULL AND Completed IS NULL;") > 0;
        }

        /// <summary>
        /// Reads every Task row only to project TaskID. A null query result becomes an empty array.
        /// </summary>
        public static int[] GetTaskIds()
        {
            var result = DataService.ExecuteQuery<Models.TaskTable>($"SELECT * FROM Task");
            return result?.Select(t => t.TaskID).ToArray() ?? new int[0];
        }

        /// <summary>
        /// With an ID, GetUploadData filters on t.TaskID instead of Completed, so an unfinished
        /// task can be returned. If no task row matches but asset requests exist, the first item is
        /// a request-only item. If nothing exists, the result is null.
        /// </summary>
        public object GetUploadItem(int id)
        {
            return GetUploadData(id).FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the whole upload set on every access, which includes re-reading and encoding
        /// each photo file.
        /// </summary>
        public List<object> UploadItems => GetUploadData();

        /// <summary>
        /// Removes a task by ID, then refreshes the status of the asset it belonged to. The asset
        /// ID is read first, because the join through Task stops matching once the Task row is
        /// deleted.
        /// </summary>
        public static void DeleteUploadItemData(int taskID)
        {
            var assetIDResult = DataService.ExecuteQuery<Shared.Models.IntCast>($"SELECT AssetID AS PropInt FROM Map_Entity ME JOIN Task T ON ME.EntityID = T.EntityID AND T.TaskID = {taskID};");
            // The null-conditional covers only a null result; that case yields 0, meaning no asset
            // to update.
            int assetID = assetIDResult?[0].PropInt ?? 0;
            // Responses must go before Map_TaskObservation, because the subquery finds them
            // through those mapping rows.
            DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN (SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {taskID} );");
            DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {taskID} ");
            DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {taskID};");
            // Status is recomputed from the tasks left in the store after the delete. With none
            // left, the asset gets status 0.
            if (assetID != 0)
            {
                List<TaskView> taskViews = AssetTask.GetTasks(assetID);
                int assetStatus = 0;

                if (taskViews.Count != 0)
                {
                    assetStatus = DetermineTaskStatus(taskViews);
                }

                var asset = AssetsData.GetAssetByID(assetID);
                if (asset != null)
                {
                    asset.AssetStatusID = assetStatus;
                    AssetsData.UpdateAsset(asset);
                }
            }
        }

        /// <summary>
        /// Removes everything one uploaded item carried. That means its standalone signatures and
        /// asset requests, then the task's entity and asset rows, its sibling tasks, and finally
        /// either the asset itself or only a status refresh.
        /// </summary>
        public static void DeleteUploadItemData(UploadTMItem item)
        {
            if (item.Signatures != null)
            {
                foreach (var sig in item.Signatures)
                {
                    // The signature and its task mapping rows are removed together by SignatureID.
                    DataService.ExecuteNonQuery($"DELETE FROM Signature WHERE SignatureID = {sig.SignatureID} ");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_Signature_Task WHERE SignatureID = {sig.SignatureID};");
                }
            }
            if (item.AssetRequests != null)
            {
                foreach (var req in item.AssetRequests)
                {
                    // Each uploaded asset request is removed by its own ID.
                    DataService.ExecuteNonQuery($"DELETE FROM Asset_Request WHERE AssetRequestID = {req.AssetRequestID}");
                }
            }
            if (item.Task != null)
            {
                // Photos and notes are deleted for this task and also for TaskID 0. Attachments,
                // no-access records, attribute values and samples are deleted for the whole entity
                // or asset.
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {item.Task.TaskID} OR TaskID = 0 ) ;");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Attachment WHERE EntityID = {item.Task.Asset.EntityID};");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_NoAccess WHERE EntityID = {item.Task.Asset.EntityID};");
                DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {item.Task.TaskID} OR TaskID = 0 ) ;");
                DataService.ExecuteNonQuery($"DELETE FROM Asset_AttributeValue WHERE AssetID = {item.Task.Asset.AssetID};");
                DataService.ExecuteNonQuery($"DELETE FROM Asset_Sample WHERE AssetID = {item.Task.Asset.AssetID};");
                // Same order as the ID overload: responses before their Map_TaskObservation rows,
                // then the Task row.
                DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN (SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {item.Task.TaskID});");
                DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {item.Task.TaskID} ");
                DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {item.Task.TaskID};");

                /* Delete attached task data */
                foreach (var task in item.Task.AssociatedTasks)
                {
                    // Sibling tasks that were sent inside this item get the same cleanup.
                    // AssociatedTasks must be non-null, which GetUploadData always ensures.
                    DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {task.TaskID} OR TaskID = 0 ) ;");
                    DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {item.Task.Asset.EntityID} AND (TaskID = {task.TaskID} OR TaskID = 0 ) ;");
                    DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE TaskObsID IN (SELECT TaskObsID FROM Map_TaskObservation WHERE TaskID = {task.TaskID});");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_TaskObservation WHERE TaskID = {task.TaskID} ");
                    DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {task.TaskID};");
                }

                // Uses item.Task.EntityID while the deletes above use item.Task.Asset.EntityID.
                // GetUploadData copies one into the other, so for items it built they match.
                int count = DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Task WHERE EntityID = {item.Task.EntityID}");
                if (count == 0)
                {
                    // With no tasks left on the entity, the asset and its entity mapping go. The
                    // building goes too once no Asset row references it. Site rows are not
                    // touched.
                    DataService.ExecuteNonQuery($"DELETE FROM Asset WHERE AssetID = {item.Task.Asset.AssetID};");
                    DataService.ExecuteNonQuery($"DELETE FROM Map_Entity WHERE EntityID = {item.Task.Asset.EntityID};");
                    int buildingCount = DataService.ExecuteScalar<int>($"SELECT COUNT(BuildingID) FROM Asset WHERE BuildingID = {item.Task.Asset.BuildingID};");
                    if (buildingCount == 0)
                    {
                        DataService.ExecuteNonQuery($"DELETE FROM Building WHERE BuildingID = {item.Task.Asset.BuildingID};");
                    }

                }
                else
                {
                    // Some tasks remain on the entity, so only the asset status is recomputed from
                    // them, as in the ID overload.
                    List<TaskView> taskViews = AssetTask.GetTasks(item.Task.AssetID);
                    int assetStatus = 0;

                    if (taskViews.Count != 0)
                    {
                        assetStatus = DetermineTaskStatus(taskViews);
                    }

                    var asset = AssetsData.GetAssetByID(item.Task.AssetID);
                    if (asset != null)
                    {
                        asset.AssetStatusID = assetStatus;
                        AssetsData.UpdateAsset(asset);
                    }
                }

            }
        }

        /// <summary>
        /// Deletes the photo files for the item's asset, resolved under AppSettings.PicturesPath.
        /// Each failure is swallowed, so a missing file does not stop the rest. Photos dropped by
        /// CleanPhotos are no longer in the array and are not visited.
        /// </summary>
        public static void DeleteAssociatedFiles(UploadTMItem item)
        {
            if (item.Task != null)
            {
                foreach (var file in item.Task.Asset.Photos)
                {
                    try { File.Delete(System.IO.Path.Combine(AppSettings.PicturesPath, file.ImageName)); } catch { }
                }
            }
        }

        /// <summary>
        /// Drops photos whose content is null or empty and returns the shortened array. Indexes are
        /// removed from highest to lowest so the earlier ones stay valid. For example, with four
        /// photos and empties at 1 and 3, index 3 goes first and then 1, leaving the originals at 0
        /// and 2.
        /// </summary>
        private static Models.Sync.UploadEntityPhoto[] CleanPhotos(Models.Sync.UploadEntityPhoto[] photos)
        {
            List<int> indexesToRemove = new List<int>();
            for (int i = 0; i < photos.Length; i++)
            {
                if (photos[i].ImageContent == null || photos[i].ImageContent.Length == 0)
                {
                    indexesToRemove.Add(i);
                }
            }
            indexesToRemove.Reverse();
            foreach (var index in indexesToRemove)
            {
                // The result of RemoveAt is assigned back to photos; the caller must use the
                // returned array.
                photos = photos.RemoveAt(index);
            }
            return photos;
        }

        /// <summary>
        /// A taskId of 0 selects every completed task; any other value selects that one task
        /// whatever its state. Only entities of type 'A' are included. The LEFT JOIN keeps tasks
        /// that have no signature. A task with several TaskSignatures rows comes back more than
        /// once, and AlreadyInList drops the repeats.
        /// </summary>
        static List<object> GetUploadData(int taskId = 0)
        {
            var returnItems = new List<object>();
            List<UploadTMTaskItem> result = DataService.ExecuteQuery<UploadTMTaskItem>($"SELECT t.TaskID, t.TaskStatusID, t.EntityID, t.Started, t.Completed, t.CompletionComment AS CompletionComments,  me.AssetID, (SELECT COUNT(t1.TaskId) FROM Task t1 WHERE t1.EntityId = t.EntityID AND t1.taskid IS NOT t.taskid) AS Associated,(SELECT COUNT(t1.TaskId) FROM Task t1 WHERE t1.EntityId = t.EntityID AND Completed IS NULL and t1.taskid is not t.taskid) AS AssociatedNotComplete, ts.SignatureBase AS Signature FROM Task t JOIN Map_Entity me ON me.EntityID = t.EntityID LEFT JOIN TaskSignatures ts ON ts.TaskID = t.TaskID WHERE " + (taskId != 0 ? $"t.TaskID={taskId}" : "t.Completed IS NOT NULL") + " AND EntityType = 'A';");
            /* Fetch all standalone Signatures */
            var signs = DataService.ExecuteQuery<Shared.Models.TM.Signatures>($"SELECT SignatureID, SignatureBase, SignedPerson, SignedDatetime FROM Signature");
            // All Signature rows are fetched, not only those of the selected tasks.
            // FormateSignature then fills in each one's task IDs.
            if (signs != null && signs.Count != 0)
            {
                FormateSignature(signs);
            }
            /* Fetch all standalone Asset Requests */
            var reqs = DataService.ExecuteQuery<Shared.Models.TM.AssetRequest>($"SELECT AssetRequestID, AssetID, Barcode, RequestedDatetime FROM Asset_Request");
            // With no task rows, only asset requests can be sent. Signatures fetched above are not
            // attached in this branch.
            if (result == null || result.Count == 0)
            {
                if (reqs != null && reqs.Count != 0)
                {
                    returnItems.Add(new UploadTMItem { AssetRequests = reqs.ToArray() });
                }
                return returnItems;
            }
            if (result != null)
            {
                foreach (var item in result)
                {
                    // Skips tasks already emitted, either as a main task or as a sibling. For
                    // example, if completed tasks 7 and 9 share an entity, 7 becomes an item with
                    // 9 as its associated task, and row 9 is then skipped.
                    if (!AlreadyInList(returnItems, item.TaskID))
                    {
                        /* Fetch associated tasks */
                        var assoc = DataService.ExecuteQuery<Shared.Models.TM.UploadTaskItem>($"SELECT t1.TaskId, t1.TaskStatusId, t1.EntityId, t1.Started, t1.Completed, t1.CompletionComment, ts.SignatureBase AS Signature FROM Task t1 LEFT JOIN TaskSignatures ts ON ts.taskid = t1.taskid WHERE t1.Completed IS NOT NULL AND t1.EntityId = {item.EntityID} AND t1.taskid IS NOT {item.TaskID}");
                        // Siblings are other completed tasks on the same entity. The array is
                        // never null, which DeleteUploadItemData and TaskIDs rely on.
                        item.AssociatedTasks = assoc != null ? assoc.ToArray() : new UploadTaskItem[0];
                        /* Fetch asset */
                        var asset = DataService.ExecuteQuery<Shared.Models.TM.UploadAsset>($"SELECT a.AssetID, b.BuildingID, a.AssetTypeID, a.Barcode, a.Description, a.Name, a.FurtherComments, a.AssetAreaID, b.LongLat FROM Asset a INNER JOIN Building b ON a.BuildingID = b.BuildingID WHERE a.AssetID = {item.AssetID}").FirstOrDefault();
                        asset.EntityID = item.EntityID;
                        // A stored literal string "null" is turned back into a real null before
                        // upload.
                        if (asset.FurtherComments == "null")
                        {
                            asset.FurtherComments = null;
                        }

                        /* Fetch asset's associated records */
                        string taskIDs = TaskIDs(item);
                        // The asset's NoAccess is then set from these rows. It is null when the
                        // query gives null or no rows; otherwise it is the first row, but only if
                        // its IsSet() returns true.
                        var accesses = DataService.ExecuteQuery<Models.Sync.UploadEntityNoAccess>($"SELECT NoAccessID, EntityID, ReasonID, Timestamp, Comment FROM Entity_NoAccess WHERE EntityID = {item.EntityID}");
                        // ImageContent is selected as NULL here and filled from the image file
                        // further down.
                        var photos = DataService.ExecuteQuery<Models.Sync.UploadEntityPhoto>($"SELECT ImageFileName AS ImageName, ImageExtension AS ImageType , Timestamp AS TimeStamp ,Null  AS ImageContent FROM Entity_Photo WHERE {(taskIDs.IsNullOrEmpty() ? string.Empty : " TaskID IN (" + taskIDs + ")")} AND EntityID  = {item.EntityID}");
                        var notes = DataService.ExecuteQuery<Models.Sync.UploadEntityNote>($"SELECT NoteID, EntityID, Note, Timestamp FROM Entity_Note WHERE {(taskIDs.IsNullOrEmpty() ? string.Empty : "TaskID IN (" + taskIDs + ")")} AND EntityID = {item.EntityID}");
                        var responses = DataService.ExecuteQuery<Shared.Models.TM.uploadAssetResponse>($"SELECT ar.TaskObsID, Response AS ResponseJson, RagResult FROM Asset_Response ar INNER JOIN Map_TaskObservation mto ON mto.TaskObsID = ar.TaskObsID WHERE TaskID IN ({taskIDs}) AND AssetID = {asset.AssetID};");
                        var values = DataService.ExecuteQuery<Shared.Models.TM.UploadAssetAttributeValue>($"SELECT AttributeID AS AssetAttributeID, AttributeValue, AssetID FROM Asset_AttributeValue WHERE AssetID = {item.AssetID}");
                        var samples = DataService.ExecuteQuery<Shared.Models.TM.UploadAssetSample>($"SELECT SampleID, AssetID, AnalysisTypeID, DateOfSample, SampleResultID, DateOfResult FROM Asset_Sample WHERE AssetID = {item.AssetID}");

                        /* Assign to asset */
                        asset.NoAccess = accesses?.Count == 0 ? null : accesses?[0].IsSet() == true ? accesses?[0] : null;
                        // Every collection falls back to an empty array, so later code can use
                        // Length and Any without null checks.
                        asset.Photos = photos != null ? photos.ToArray() : new Models.Sync.UploadEntityPhoto[0];
                        asset.Notes = notes != null ? notes.ToArray() : new Models.Sync.UploadEntityNote[0];
                        asset.AssetResponses = responses != null ? responses.ToArray() : new Shared.Models.TM.uploadAssetResponse[0];
                        asset.AttributeValues = values != null ? values.ToArray() : new Shared.Models.TM.UploadAssetAttributeValue[0];
                        asset.AssetSamples = samples != null ? samples.ToArray() : new Shared.Models.TM.UploadAssetSample[0];

                        /* Determine RAG from attached responses */
                        asset.RAG = DetermineRAGResult(asset.AssetResponses);
                        // Each photo name is resolved through GetImagePath and converted to
                        // Base64. Photos whose conversion gave null or empty content are dropped.
                        // MissedPhotoCount records how many were dropped: with 5 photos and 2
                        // empty, 3 are sent and the count is 2.
                        if (asset.Photos != null && asset.Photos.Any())
                        {
                            for (int i = 0; i < asset.Photos.Length; i++)
                            {
                                asset.Photos[i].ImageContent = asset.Photos[i].ImageName.GetImagePath().ConvertPictureToBase64();
                            }
                            var cleanedPhotos = CleanPhotos(asset.Photos);
                            asset.MissedPhotoCount = asset.Photos.Length - cleanedPhotos.Length;
                            asset.Photos = cleanedPhotos;
                        }

                        /* Add to task to new list */
                        item.Asset = asset;
                        // Each main task becomes its own UploadTMItem, with its siblings nested
                        // inside.
                        returnItems.Add(new UploadTMItem { Task = item });
                    }
                }
            }
            // The first row can never already be in the list, so returnItems[0] exists here.
            // Signatures and asset requests ride on that first item only, so a batch carries them
            // once.
            if (signs != null && signs.Count != 0)
            {
                ((UploadTMItem)returnItems[0]).Signatures = signs.ToArray();
            }
            if (reqs != null && reqs.Count != 0)
            {
                ((UploadTMItem)returnItems[0]).AssetRequests = reqs.ToArray();
            }
            return returnItems;
        }

        /// <summary>
        /// Runs one query per signature to collect the task IDs mapped to it. A null result gives
        /// an empty array.
        /// </summary>
        private static void FormateSignature(List<Signatures> signatures)
        {
            foreach (var sign in signatures)
            {
                var tasks = DataService.ExecuteQuery<IntCast>($"SELECT TaskID AS PropInt FROM Map_Signature_Task WHERE SignatureID = {sign.SignatureID}");
                sign.TaskIDs = tasks != null ? tasks.Select(x => x.PropInt).ToArray() : new int[0];
            }
        }

        /// <summary>
        /// Every element is cast to UploadTMItem, which holds because GetUploadData adds nothing
        /// else. Request-only items with no Task are skipped.
        /// </summary>
        private static bool AlreadyInList(List<object> returnItems, int findId)
        {
            foreach (UploadTMItem uploadItem in returnItems)
            {
                var existingItem = uploadItem.Task;
                if (existingItem == null)
                {
                    continue;
                }
                if (existingItem.TaskID == findId)
                {
                    return true;
                }
                foreach (UploadTaskItem assoc in existingItem.AssociatedTasks)
                {
                    if (assoc.TaskID == findId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The worst rating wins: Red over Amber over Green, and an empty array gives Green. For
        /// example, Amber, Green, Red yields Red. Once Red is set, a later Amber cannot replace it,
        /// because Amber applies only while the result is Green. Any other text is ignored.
        /// </summary>
        private static string DetermineRAGResult(Shared.Models.TM.uploadAssetResponse[] responses)
        {
            var result = "Green";
            foreach (var res in responses)
            {

                if (res.RagResult == "Red")
                {
                    result = "Red";
                }
                else if (res.RagResult == "Amber" && result == "Green")
                {
                    result = "Amber";
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the tasks in order. Process or CompletedWithNoAccess returns at once, so whichever
        /// of the two comes first decides. After each task, a mix of Completed and NotStarted
        /// returns Process. If every task is NotStarted the result is NotStarted; otherwise it is
        /// Completed, including when some statuses match no case. For example, NotStarted plus an
        /// unmatched status gives 1 ≠ 2, so Completed. An empty list returns NotStarted, but both
        /// callers pass only non-empty lists.
        /// </summary>
        private static int DetermineTaskStatus(List<TaskView> responses)
        {
            int completed = 0;
            int notStarted = 0;

            foreach (TaskView response in responses)
            {
                switch (response.TaskStatusID)
                {
                    case (int)Models.TaskStatus.NotStarted:
                        notStarted++;
                        break;
                    case (int)Models.TaskStatus.Process:
                        return (int)Models.TaskStatus.Process;
                    case (int)Models.TaskStatus.Completed:
                        completed++;
                        break;
                    case (int)Models.TaskStatus.CompletedWithNoAccess:
                        return (int)Models.TaskStatus.CompletedWithNoAccess;
                }

                if (completed != 0 && notStarted != 0)
                {
                    return (int)Models.TaskStatus.Process;
                }
            }

            if (notStarted == responses.Count)
            {
                return (int)Models.TaskStatus.NotStarted;
            }
            else
            {
                return (int)Models.TaskStatus.Completed;
            }
        }

        /// <summary>
        /// Joins the main task ID and each associated task ID with " ,", for direct use inside SQL
        /// IN (...) clauses.
        /// </summary>
        private static string TaskIDs(UploadTMTaskItem item)
        {
            StringBuilder taskIDs = new StringBuilder($"{item.TaskID}");
            foreach (var assoc in item.AssociatedTasks)
            {
                taskIDs.Append($" ,{assoc.TaskID}");
            }
            return taskIDs.ToString();
        }
    }
}
