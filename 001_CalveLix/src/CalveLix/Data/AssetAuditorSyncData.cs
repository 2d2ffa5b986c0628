/*
 * Moves Asset Auditor data between sync payloads and the local SQL database. On download,
 * InsertDownloadedData writes the lookup lists, then each task with its Map_Entity and Building
 * rows. On upload, GetUploadData joins Task, Map_Entity and Building into one
 * UploadAssetAuditorItem per task. It then attaches no-access, photos (read from disk as base64),
 * notes, attachments and per-asset observation responses. After an item is sent,
 * DeleteUploadItemData and DeleteAssociatedFiles clear its rows and image files. Both walk
 * item.Building and its Assets, so they need an item built by GetUploadData.
 */
namespace CalveLix.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.IO;

  using CalveLix.Models;
  using CalveLix.Models.AssetAuditor;
  using CalveLix.Models.Sync;
  using CalveLix.Shared;
  using CalveLix.Shared.Sync;

  /// <summary>
  /// Manage data for sync process (download & upload) for Asset Auditor.
  /// </summary>
  public class AssetAuditorSyncData : ISyncData<object>
  {
    /// <summary>
    /// Insert downloaded records into database.
    /// </summary>
    /// <param name="download">Downloaded data</param>
    public static void InsertDownloadedData(DownloadAssetAuditorItems download)
    {
      // Entity shematics
      foreach (EntitySchematic entity in download.EntitySchematic)
      {
        // Lookup rows use INSERT OR REPLACE, so a later download overwrites a row with the same
        // key. Text passes through OverrideSingleQuote before it is placed inside a single-quoted
        // SQL literal.
        DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Entity_Schematic (EntitySchematicID, EntitySchematicName) VALUES ({entity.EntitySchematicID}, '{entity.EntitySchematicName.OverrideSingleQuote()}');");
      }

      // No access list
      foreach (NoAccessReason access in download.NoAccessReason)
      {
        DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Sys_NoAccessReasons (ReasonID, ReasonDescription) VALUES ({access.ReasonID}, '{access.ReasonDescription.OverrideSingleQuote()}');");
      }

      // Asset Spaces
      foreach (AssetSpace space in download.AssetSpace)
      {
        DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Space (AssetSpaceID, AssetSpaceName) VALUES ({space.AssetSpaceID}, '{space.AssetSpaceName.OverrideSingleQuote()}');");
      }

      // Asset Types
      foreach (DownloadAssetType type in download.AssetType)
      {
        DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Type (AssetTypeID, AssetTypeName) VALUES ({type.AssetTypeID}, '{type.AssetTypeName.OverrideSingleQuote()}');");
        // Observations arrive nested under their asset type and are written once that type's row
        // has been written.
        foreach (AssetObservation observation in type.Observations)
        {
          DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Asset_Observation (ObservationID, Observation, ResponseList, AssetTypeID) VALUES ({observation.ObservationID}, '{observation.Observation.OverrideSingleQuote()}', '{observation.ResponseList.OverrideSingleQuote()}', {observation.AssetTypeID});");
        }
      }

      // Tasks
      foreach (DownloadTask task in download.Tasks)
      {
        // The trace is written for every downloaded task, including one whose Task insert below is
        // ignored because the row already exists.
        TaskTrace.InsertTrace(task.TaskID, TaskTrace.EnumDBAction.Create, null);

        // INSERT OR IGNORE keeps an existing local Task row, with whatever progress it holds,
        // instead of replacing it. A null DueDate gives null from Convert.ToString, the ?. yields
        // null, and interpolation writes an empty string, so the column receives ''.
        DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Task (TaskID, EntityID, TaskStatusID, Priority, DueDate, DueTime) VALUES ({task.TaskID}, {task.EntityID}, {task.TaskStatusID.DefaultSql()}, {task.Priority.DefaultSql()}, '{Convert.ToString(task.DueDate)?.OverrideSingleQuote()}', '{task.DueTime.OverrideSingleQuote()}');");

        // Links the task's entity to its building with EntityType 'B'; existing mappings are left
        // untouched.
        DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Map_Entity (EntityID, BuildingID, EntityType) VALUES ({task.MappedEntityBuilding.EntityID}, {task.MappedEntityBuilding.BuildingID}, 'B');");

        // LongLat is not wrapped in quotes like the address columns; its double quotes are swapped
        // for single quotes before insertion.
        DataService.ExecuteNonQuery($"INSERT OR IGNORE INTO Building (BuildingID, AddressLine1, AddressLine2, City, Postcode, LongLat) VALUES ({task.MappedEntityBuilding.BuildingID}, '{task.MappedEntityBuilding.Building.AddressLine1.OverrideSingleQuote().DefaultSql()}', '{task.MappedEntityBuilding.Building.AddressLine2.OverrideSingleQuote().DefaultSql()}', '{task.MappedEntityBuilding.Building.City.OverrideSingleQuote().DefaultSql()}', '{task.MappedEntityBuilding.Building.PostCode.OverrideSingleQuote().DefaultSql()}', {(task.MappedEntityBuilding.Building.LongLat?.ToString().Replace('"', '\'')).DefaultSql()});");
      }
    }

    /* Upload */

    /// <summary>
    /// Checks for pending uploads.
    /// </summary>
    /// <returns>True if pending uploads are found</returns>
    public bool HasPendingUploads()
    {
      // The inner joins count only completed tasks that also have Map_Entity and Building rows.
      // This is the same set GetUploadData returns when called with no task ID.
      return DataService.ExecuteScalar<int>("SELECT COUNT(TaskID) FROM Task t INNER JOIN Map_Entity mp ON t.EntityID = mp.EntityID INNER JOIN Building b ON b.BuildingID = mp.BuildingID WHERE Completed IS NOT NULL;") > 0;
    }

    /// <summary>
    /// Checks for any incomplete audits.
    /// </summary>
    /// <returns>True if incomplete audits are found</returns>
    public bool HasIncompleteAudit()
    {
      // Started but not Completed marks an audit in progress; the same joins restrict the count to
      // tasks with a mapped building.
      return DataService.ExecuteScalar<int>("SELECT COUNT(TaskID) FROM Task t INNER JOIN Map_Entity mp ON t.EntityID = mp.EntityID INNER JOIN Building b ON b.BuildingID = mp.BuildingID WHERE Started IS NOT NULL AND Completed IS NULL;") > 0;
    }

    /// <summary>
    /// Gets the task identifiers.
    /// </summary>
    /// <returns>Array of task identifiers</returns>
    public static int[] GetTaskIds()
    {
      // Reads every task regardless of status; only the IDs are kept.
      List<TaskTable> list = DataService.ExecuteQuery<TaskTable>("SELECT * FROM Task");

      if (list != null)
      {
        return (from t in list select t.TaskID).ToArray();
      }
      else
      {
        // A null query result becomes an empty array, so callers never receive null.
        return new int[] { };
      }
    }

    /// <summary>
    /// Gets an upload item.
    /// </summary>
    /// <param name="id">Identifier</param>
    /// <returns>Upload data as object</returns>
    public object GetUploadItem(int id)
    {
      // A non-zero id filters by TaskID whether or not the task is completed. An id of 0 selects
      // all completed tasks, so GetUploadItem(0) returns the first of them, or null when none
      // exist.
      return GetUploadData(id).FirstOrDefault();
    }

    /// <summary>
    /// Gets a list of all available uploads.
    /// </summary>
    public List<object> UploadItems
    {
      get
      {
        // Each read rebuilds the full list from the database and re-reads every photo file.
        return GetUploadData();
      }
    }

    /// <summary>
    /// Deletes the upload item for the associated task.
    /// </summary>
    /// <param name="item">Upload Item</param>
    public static void DeleteUploadItemData(UploadAssetAuditorItem item)
    {
      // Delete Building Data
      DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {item.EntityID};");
      // Building-level child rows are keyed by the task's EntityID.
      DataService.ExecuteNonQuery($"DELETE FROM Entity_Attachment WHERE EntityID = {item.EntityID};");
      DataService.ExecuteNonQuery($"DELETE FROM Entity_NoAccess WHERE EntityID = {item.EntityID};");
      DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {item.EntityID};");

      // Assets
      foreach (UploadAsset asset in item.Building.Assets)
      {
        // Each asset's own child rows are keyed by MapEntityID, its responses and Asset row by
        // AssetID. Its Map_Entity row is removed last.
        DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE EntityID = {asset.MapEntityID};");
        DataService.ExecuteNonQuery($"DELETE FROM Entity_Attachment WHERE EntityID = {asset.MapEntityID};");
        DataService.ExecuteNonQuery($"DELETE FROM Entity_NoAccess WHERE EntityID = {asset.MapEntityID};");
        DataService.ExecuteNonQuery($"DELETE FROM Entity_Note WHERE EntityID = {asset.MapEntityID};");
        DataService.ExecuteNonQuery($"DELETE FROM Asset_Response WHERE AssetID = {asset.AssetID};");
        DataService.ExecuteNonQuery($"DELETE FROM Asset WHERE AssetID = {asset.AssetID};");
        DataService.ExecuteNonQuery($"DELETE FROM Map_Entity WHERE EntityID = {asset.MapEntityID};");
      }

      // The building and its mapping row go after all of its assets; the Task row is removed last.
      DataService.ExecuteNonQuery($"DELETE FROM Building WHERE BuildingID = {item.BuildingID};");
      DataService.ExecuteNonQuery($"DELETE FROM Map_Entity WHERE EntityID = {item.EntityID};");

      // Delete Task Data
      DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {item.TaskID};");
    }

    /// <summary>
    /// Deletes the associated files for the uploaded data.
    /// </summary>
    /// <param name="item">Upload Item</param>
    public static void DeleteAssociatedFiles(UploadAssetAuditorItem item)
    {
      // Building Photos
      foreach (UploadEntityPhoto photo in item.Building.Photos)
      {
        // Each delete has its own try, so a missing or locked file, or a null name, does not stop
        // the remaining photos. Only photos still in the item's arrays are reached; those dropped
        // by CleanPhotos are not.
        try
        {
          string img = Path.Combine(AppSettings.PicturesPath, photo.ImageName);

          File.Delete(img);
        }
        catch 
        {
        }
      }

      // Asset Photos
      foreach (UploadAsset asset in item.Building.Assets)
      {
        foreach (UploadEntityPhoto photo in asset.Photos)
        {
          try
          {
            string img = Path.Combine(AppSettings.PicturesPath, photo.ImageName);

            File.Delete(img);
          }
          catch 
          {
          }
        }
      }
    }

    /// <summary>
    /// Deletes the task.
    /// </summary>
    /// <param name="taskID">Task ID</param>
    public static void DeleteTask(int taskID)
    {
      // Removes only the Task row; its mapping, building and entity data are left in place.
      DataService.ExecuteNonQuery($"DELETE FROM Task WHERE TaskID = {taskID}");
    }

    #region Private Methods

    /// <summary>
    /// Cleans the photos.
    /// </summary>
    /// <param name="photos">Photos.</param>
    private static UploadEntityPhoto[] CleanPhotos(UploadEntityPhoto[] photos)
    {
      List<int> removeElements = new List<int>();
      for (int i = 0; i < photos.Length; i++)
      {
        // A photo counts as missing when reading its file produced null or an empty string.
        if (photos[i].ImageContent == null || photos[i].ImageContent.Length == 0)
          removeElements.Add(i);
      }

      // Indices are removed from highest to lowest so earlier positions stay valid. For example,
      // with indices 1 and 3 in five photos, 3 is removed first. Removing 1 first would shift the
      // old index 3 to 2.
      removeElements.Reverse();

      foreach (int indx in removeElements)
      {
        // The result of RemoveAt is assigned back, and each later removal works on that array.
        photos = photos.RemoveAt(indx);
      }

      return photos;
    }

    /// <summary>
    /// Gets the upload data.
    /// </summary>
    /// <param name="taskID">Filter by Task ID, or get data for all (completed) tasks</param>
    /// <returns>Array of upload data</returns>
    private static List<object> GetUploadData(int taskID = 0)
    {
      // For taskID 0 the query below selects all completed tasks. For any other value it selects
      // that task only, completed or not.
      List<object> uploadData = new List<object>();

      // 1. Get the basic building data
      string query = $"SELECT t.TaskID, t.TaskStatusID, t.EntityID, t.Started, t.Completed, t.CompletionComment, me.BuildingID, me.EntityType, b.LongLat, b.EntitySchematicID, SignatureBase64, SignedPerson FROM Task t JOIN Map_Entity me ON me.EntityID = t.EntityID JOIN Building b ON b.BuildingID = me.BuildingID WHERE {(taskID != 0 ? "TaskID=" + taskID : "t.Completed IS NOT NULL")};";

      List<UploadAssetAuditorItem> lstBuilding = DataService.ExecuteQuery<UploadAssetAuditorItem>(query);

      // No matching task yields an empty list rather than null.
      if ((lstBuilding == null) || (lstBuilding.Count == 0))
      {
        return uploadData;
      }

      // 2. Get the building related data
      foreach (UploadAssetAuditorItem result in lstBuilding)
      {
        // Basics
        UploadBuilding uploadBuilding = new UploadBuilding
        {
          LongLat = result.LongLat,
          BuildingID = result.BuildingID,
          EntityID = result.EntityID,
          EntitySchematicID = result.EntitySchematicID
        };

        // Check for noaccess
        List<UploadEntityNoAccess> na = DataService.ExecuteQuery<UploadEntityNoAccess>($"SELECT NoAccessID, EntityID, ReasonID, Timestamp, Comment FROM Entity_NoAccess WHERE EntityID = {result.EntityID}");

        // Photos
        List<UploadEntityPhoto> resultPhotos = DataService.ExecuteQuery<UploadEntityPhoto>($"SELECT ImageFileName AS ImageName, ImageExtension AS ImageType , Timestamp AS TimeStamp ,Null  AS ImageContent FROM Entity_Photo WHERE EntityID  = {result.EntityID}");

        // Notes
        List<UploadEntityNote> resultNotes = DataService.ExecuteQuery<UploadEntityNote>($"SELECT NoteID, EntityID, Note, Timestamp FROM Entity_Note WHERE EntityID = {result.EntityID}");

        // Attachments
        List<UploadEntityAttachement> resultAttachments = DataService.ExecuteQuery<UploadEntityAttachement>($"SELECT AttachmentID, EntityID, AttachmentFileName, AttachmentFileType, Timestamp FROM Entity_Attachment WHERE EntityID = {result.EntityID}");

        // Only the first no-access row is used, and only when IsSet reports it as filled in;
        // otherwise NoAccess is null.
        uploadBuilding.NoAccess = na != null && na[0].IsSet() ? na[0] : null;
        // Null query results become empty arrays so the payload never carries null collections.
        uploadBuilding.Photos = resultPhotos != null ? resultPhotos.ToArray() : new UploadEntityPhoto[] { };
        uploadBuilding.Notes = resultNotes != null ? resultNotes.ToArray() : new UploadEntityNote[] { };
        uploadBuilding.Attachments = resultAttachments != null ? resultAttachments.ToArray() : new UploadEntityAttachement[] { };

        if (uploadBuilding.Photos != null && uploadBuilding.Photos.Any())
        {
          for (int i = 0; i < uploadBuilding.Photos.Length; i++)
          {
            // The query returns NULL for ImageContent; the content is filled here by resolving the
            // file path and encoding the file as base64.
            uploadBuilding.Photos[i].ImageContent = uploadBuilding.Photos[i].ImageName.GetImagePath().ConvertPictureToBase64();
          }

          var removePhoto = CleanPhotos(uploadBuilding.Photos);
          // Missed count equals photos read minus photos kept. For example, 5 photos with 2
          // unreadable files give MissedPhotoCount 2 and 3 photos uploaded.
          uploadBuilding.MissedPhotoCount = uploadBuilding.Photos.Length - removePhoto.Length;
          uploadBuilding.Photos = removePhoto;
        }

        // Building is set before the asset step because that step writes into
        // result.Building.Assets.
        result.Building = uploadBuilding;

        // 3. Get the asset related data
        List<UploadAsset> assets = DataService.ExecuteQuery<UploadAsset>($"SELECT a.AssetID, a.BuildingID, a.AssetSpaceID, a.AssetTypeID, a.Barcode, a.Description, a.Name, me.EntityID AS MapEntityID, a.FurtherComments FROM Asset a JOIN Map_Entity me ON a.AssetID = me.AssetID WHERE a.BuildingID = {result.BuildingID};");

        // Assets are joined to Map_Entity by AssetID. MapEntityID is the asset's own entity, used
        // below for its no-access, photo, note and attachment rows.
        if ((assets != null) && assets.Any())
        {
          foreach (UploadAsset assetResult in assets)
          {
            // 3.1 Responses
            List<UploadAssetResponseAA> responses = DataService.ExecuteQuery<UploadAssetResponseAA>($"SELECT ObservationID, Response, RagResult FROM Asset_Response WHERE AssetID = {assetResult.AssetID};");

            // 3.2 No access
            List<UploadEntityNoAccess> assetNa = DataService.ExecuteQuery<UploadEntityNoAccess>($"SELECT NoAccessID, EntityID, ReasonID, Timestamp, Comment FROM Entity_NoAccess WHERE EntityID = {assetResult.MapEntityID}");

            // 3.3 Photos
            List<UploadEntityPhoto> assetPhotos = DataService.ExecuteQuery<UploadEntityPhoto>($"SELECT ImageFileName AS ImageName, ImageExtension AS ImageType, Timestamp AS TimeStamp, NULL AS ImageContent FROM Entity_Photo WHERE EntityID = {assetResult.MapEntityID}");

            // 3.4 Notes
            List<UploadEntityNote> assetNotes = DataService.ExecuteQuery<UploadEntityNote>($"SELECT NoteID, EntityID, Note, Timestamp FROM Entity_Note WHERE EntityID = {assetResult.MapEntityID}");

            // 3.5 Attachements
            List<UploadEntityAttachement> assetAttachements = DataService.ExecuteQuery<UploadEntityAttachement>($"SELECT AttachmentID, EntityID, AttachmentFileName, AttachmentFileType, Timestamp FROM Entity_Attachment WHERE EntityID = {assetResult.MapEntityID}");

            // 3.6 Inserts
            assetResult.NoAccess = assetNa != null && assetNa[0].IsSet() ? assetNa[0] : null;
            assetResult.Photos = assetPhotos != null ? assetPhotos.ToArray() : new UploadEntityPhoto[] { };
            assetResult.Notes = assetNotes != null ? assetNotes.ToArray() : new UploadEntityNote[] { };
            assetResult.Attachments = assetAttachements != null ? assetAttachements.ToArray() : new UploadEntityAttachement[] { };
            // Responses hold the asset's answers per ObservationID; none gives an empty array.
            assetResult.ObservationResponses = responses != null ? responses.ToArray() : new UploadAssetResponseAA[] { };

            if (assetResult.Photos != null && assetResult.Photos.Any())
            {
              for (int i = 0; i < assetResult.Photos.Length; i++)
              {
                // The same file-to-base64 fill as for building photos, applied to each asset
                // photo.
                assetResult.Photos[i].ImageContent = assetResult.Photos[i].ImageName.GetImagePath().ConvertPictureToBase64();
              }

              var removePhoto = CleanPhotos(assetResult.Photos);
              assetResult.MissedPhotoCount = assetResult.Photos.Length - removePhoto.Length;
              assetResult.Photos = removePhoto;
            }
          }

          result.Building.Assets = assets.ToArray();
        }
        else
        {
          // A building without assets gets an empty array, so Assets is never null on a returned
          // item.
          result.Building.Assets = new UploadAsset[] { };
        }

        uploadData.Add(result);
      }

      return uploadData;
    }

    #endregion
  }
}
