/*
 * Manages photo rows in Entity_Photo and the location text of the building linked to an item.
 * Inserts are matched by image file name to avoid a second row for the same file. Counting checks
 * the picture folder on disk and deletes rows whose file is gone. The building queries reach
 * Building through Map_Entity by EntityID. The photo write methods report failure as false instead
 * of throwing.
 */
using CalveLix.Models;
using CalveLix.Shared;
using System.Collections.Generic;
using System.IO;
using System;

namespace CalveLix.Data
{
    public static class PhotoData
    {
        public static List<EntityPhoto> GetAllPhotosByEntityId(string entityId)
        {
            return DataService.ExecuteQuery<EntityPhoto>("SELECT * FROM Entity_Photo WHERE EntityId = '" + entityId?.Replace("'", "''") + "' ORDER BY TimeStamp DESC; ");
        }

        public static bool InsertPhoto(EntityPhoto photo)
        {
            try
            {
                // A nonzero PhotoID means a row already carries this file name, and zero is taken
                // as no match.
                var id = PhotoCheckAvailability(photo.ImageFileName);
                if (id != 0)
                {
                    // The update is built from the found id and the incoming fields, so saving the
                    // same file name twice issues an update instead of another insert.
                    DataService.ExecuteUpdate(new EntityPhoto()
                    {
                        PhotoID = id,
                        EntityID = photo.EntityID,
                        ImageFileName = photo.ImageFileName,
                        ImageExtension = photo.ImageExtension,
                        Timestamp = photo.Timestamp,
                        TaskID = photo.TaskID
                    });
                }
                else
                {
                    DataService.ExecuteInsert(photo);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool UpdatePhoto(EntityPhoto photo)
        {
            try
            {
                // Only these six fields are copied into the update object.
                DataService.ExecuteUpdate(new EntityPhoto()
                {
                    PhotoID = photo.PhotoID,
                    EntityID = photo.EntityID,
                    ImageFileName = photo.ImageFileName,
                    ImageExtension = photo.ImageExtension,
                    Timestamp = photo.Timestamp,
                    TaskID = photo.TaskID
                });
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckLatLangForBuilding(int entityId)
        {
            var longLat = DataService.ExecuteScalar<string>($"SELECT LongLat FROM Building b INNER JOIN Map_Entity me ON b.BuildingID = me.BuildingID WHERE EntityID = {entityId} LIMIT 1");
            // Returns true when the fetched LongLat is null or empty as judged by IsNullOrEmpty,
            // so true means the building has no stored value.
            return longLat.IsNullOrEmpty() ;
        }

        public static bool DeletePhotoById(int photoId)
        {

            try
            {
                // The row is loaded by primary key and then deleted, and any exception on either
                // step yields false.
                DataService.ExecuteDelete(DataService.ReadByPrimaryId<EntityPhoto>(photoId));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static int PhotoCount(string EntityID)
        {
            int count = 0;

            var photos = GetAllPhotosByEntityId(EntityID);
            if (photos == null) return 0;
            // Counts only photos whose file exists under PicturesPath and deletes the other rows.
            // With three rows and one missing file, the result is 2 and that row is removed, and
            // delete errors are ignored.
            foreach (var p in photos)
            {
                if (File.Exists(Path.Combine(AppSettings.PicturesPath, p.ImageFileName)))
                {
                    ++count;
                }
                else
                {
                    try
                    {
                        DataService.ExecuteDelete(p);
                    }
                    catch { }
                }

            }

            return count;
        }

        public static void UpdateLongLatForBuilding(string longlat, int entityId)
        {
            DataService.ExecuteNonQuery($"UPDATE Building " +
                $"SET Longlat = '{longlat?.Replace("'", "''")}' " +
                $"WHERE BuildingID = (SELECT BuildingID FROM Map_Entity WHERE EntityID = {entityId} LIMIT 1)");
        }

        private static int PhotoCheckAvailability(string filename)
        {
            return DataService.ExecuteScalar<int>("SELECT PhotoID FROM Entity_Photo WHERE ImageFileName = '" + filename?.Replace("'", "''") + "' LIMIT 1");
        }

        public static void UpdateTaskId(int entityId, int oldId, int newId)
        {
            // Retags one item's photos from one task to another. With oldId 5 and newId 12, only
            // rows with this EntityID and TaskID 5 change.
            DataService.ExecuteNonQuery($"UPDATE Entity_Photo SET TaskID = {newId} WHERE EntityID = {entityId} AND TaskID = {oldId}");
        }

    }
}
