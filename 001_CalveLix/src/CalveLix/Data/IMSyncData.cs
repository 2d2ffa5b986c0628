/*
 * Copies downloaded reference data (people, sites, buildings, severity, incident and person types,
 * countries) into local tables, and builds upload items from locally stored incidents whose
 * IncidentStatusID is 2. Each upload item is an incident row with its person mappings and photos
 * attached, and the image and signature files are read in as Base64. GetUploadItem and UploadItems
 * both go through GetUploadData, one with an ID filter and one without. Two static delete methods
 * remove an incident row, its photo and person rows, and the image files behind them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveLix.Shared;
using CalveLix.Shared.Data;
using CalveLix.Shared.Models.IncidentManager;
using CalveLix.Shared.Models.IncidentManager.Sync;
using CalveLix.Shared.Sync;

namespace CalveLix.Data
{
    public class IMSyncData : ISyncData<object>
    {
        /// <summary>
        /// Each row uses SQLite INSERT OR REPLACE, so a row that clashes with an existing key
        /// overwrites it rather than failing. Text values go through OverrideSingleQuote before
        /// they are placed inside single quotes. Only SysCountries falls back to an empty array
        /// when null; a null in any other list would throw when the loop reaches it.
        /// </summary>
        public static void InsertDownloadedData(IMDownloadData download)
        {
            /*----Person---*/
            foreach (var person in download.Persons)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Person (PersonID, FullName, Phone) VALUES ({person.PersonID}, '{person.FullName.OverrideSingleQuote()}', '{person.Phone.OverrideSingleQuote()}');");

            /*----Site----*/
            foreach (var site in download.Sites)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Site (SiteID, SiteName, RegionID, CountryCode) VALUES ({site.SiteID}, '{site.SiteName.OverrideSingleQuote()}', {site.RegionID}, '{site.CountryCode.OverrideSingleQuote()}');");

            /*----Building----*/
            foreach (var building in download.Buildings)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO Building (BuildingID, BuildingName, SiteID, AddressLine1, AddressLine2, City, Postcode) VALUES ({building.BuildingID}, '{building.BuildingName.OverrideSingleQuote()}', {building.SiteID}, '{building.AddressLine1.OverrideSingleQuote()}', '{building.AddressLine2.OverrideSingleQuote()}','{building.City.OverrideSingleQuote()}', '{building.Postcode.OverrideSingleQuote()}');");

            /*----sys_IncidentSeverity---*/
            foreach (var sysIncidentSeverity in download.SysIncidentSeveritys)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_IncidentSeverity (SeverityTypeID, SeverityTypeName) VALUES ({sysIncidentSeverity.SeverityTypeID}, '{sysIncidentSeverity.SeverityTypeName.OverrideSingleQuote()}');");

            /*----sys_IncidentType---*/
            foreach (var sysIncidentType in download.SysIncidentTypes)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_IncidentType (IncidentTypeID, IncidentTypeName) VALUES ({sysIncidentType.IncidentTypeID}, '{sysIncidentType.IncidentTypeName.OverrideSingleQuote()}');");

            /*----sys_PersonType---*/
            foreach (var sysPersonType in download.SysPersonTypes)
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_PersonType (PersonTypeID, PersonTypeName) VALUES ({sysPersonType.PersonTypeID}, '{sysPersonType.PersonTypeName.OverrideSingleQuote()}');");

            /*----Country Code----*/
            foreach (var sysCountryCode in download.SysCountries ?? new Country[0])
                DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO sys_CountryCode (CountryCode, CountryName) VALUES ('{sysCountryCode.CountryCode.OverrideSingleQuote()}', '{sysCountryCode.CountryName.OverrideSingleQuote()}');");
        }

        public bool HasPendingUploads()
        {
            // Uses the same IncidentStatusID = 2 filter as GetUploadData, so this is true whenever
            // GetUploadData would find at least one incident row.
            var res = DataService.ExecuteScalar<int>("SELECT COUNT(*) FROM Incident_Reporting WHERE IncidentStatusID = 2 ");
            return res > 0;
        }

        public bool HasIncompleteAudit()
        {
            // Counts incidents with IncidentStatusID 1, which are outside the set GetUploadData
            // collects.
            var res = DataService.ExecuteScalar<int>("SELECT COUNT(IncidentID) FROM Incident_Reporting WHERE IncidentStatusID = 1 ");
            return res > 0;
        }

        public object GetUploadItem(int id)
        {
            // An id of 0 removes the ID filter in GetUploadData, so it returns the first of all
            // pending items; null when nothing matches.
            return GetUploadData(id).FirstOrDefault();
        }

        /// <summary>
        /// Each read runs the queries again and re-reads every image file from disk.
        /// </summary>
        public List<object> UploadItems { get { return GetUploadData(); } }

        public static void DeleteUploadItemData(int incidentID)
        {
            // Removes only the incident row; DeleteAssociatedFiles removes the Entity_Photo and
            // Map_Incident_Person rows.
            DataService.ExecuteNonQuery($"DELETE FROM Incident_Reporting WHERE IncidentID = {incidentID};");
        }

        public static void DeleteAssociatedFiles(UploadIMItem uploadIMItem)
        {
            if (uploadIMItem == null)
                return;

            if (uploadIMItem.IncidentPhotos != null)
            {
                foreach (var photo in uploadIMItem.IncidentPhotos)
                {
                    // Each failure is swallowed per file, so one missing or locked image doesn't
                    // stop the remaining deletes or the row deletes below.
                    try
                    {
                        File.Delete(Path.Combine(AppSettings.PicturesPath, photo.ImageFileName));
                    }
                    catch { }
                }
            }

            if (uploadIMItem.IncidentPersons != null)
            {
                foreach (var person in uploadIMItem.IncidentPersons)
                {
                    // A person without a signature has no file to delete.
                    if (person.Signature.IsNullOrEmpty())
                        continue;

                    try
                    {
                        File.Delete(Path.Combine(AppSettings.PicturesPath, person.Signature));
                    }
                    catch { }
                }
            }

            // These rows are deleted whether or not the file deletes above succeeded.
            DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE IncidentID = {uploadIMItem.IncidentID};");
            DataService.ExecuteNonQuery($"DELETE FROM Map_Incident_Person WHERE IncidentID = {uploadIMItem.IncidentID};");
        }

        private static List<object> GetUploadData(int incidentID = 0)
        {
            var result = new List<object>();

            // incidentID 0 means no ID filter, for example 0 gives every status-2 incident and 7
            // gives at most incident 7.
            var uploadIMItems = DataService.ExecuteQuery<UploadIMItem>("SELECT IncidentID, DateOfIncident, SeverityTypeID, BuildingID, IncidentTypeID, IncidentLocation, Street, Town, CountryCode, PostCode, IncidentDesc, InjuriesSustained, ReportedDate, FirstAidTreatment FROM Incident_Reporting WHERE IncidentStatusID = 2 " + (incidentID == 0 ? string.Empty : "AND IncidentID = " + incidentID));
            // Returns an empty list, never null, when no incident matches.
            if (uploadIMItems == null || uploadIMItems.Count == 0)
                return result;

            foreach (var item in uploadIMItems)
            {
                item.IncidentPersons = DataService.ExecuteQuery<Map_Incident_Person>($"SELECT MappingID, IncidentID, PersonID, NonEmployeeName, NonEmployeePhone, PersonTypeID, Signature FROM Map_Incident_Person WHERE IncidentID = {item.IncidentID}");
                // ImageBase64 is selected as null and filled from the image file in the loop
                // below.
                item.IncidentPhotos = DataService.ExecuteQuery<IncidentPhoto>($"SELECT PhotoID, IncidentID, ImageFileName, ImageExtension, Timestamp, null AS ImageBase64 FROM Entity_Photo WHERE IncidentID = {item.IncidentID}");

                if (item.IncidentPhotos != null && item.IncidentPhotos.Any())
                {
                    foreach (var photo in item.IncidentPhotos)
                        photo.ImageBase64 = photo.ImageFileName.GetImagePath().ConvertPictureToBase64();

                    // Photos whose file gave null or empty Base64 are left out of the upload item,
                    // but their Entity_Photo rows remain.
                    item.IncidentPhotos = item.IncidentPhotos.Where(x => x.ImageBase64 != null && x.ImageBase64.Length > 0).ToList();
                }

                if (item.IncidentPersons != null && item.IncidentPersons.Any())
                {
                    foreach (var person in item.IncidentPersons)
                    {
                        // SignatureBase64 stays unset for persons without a signature.
                        if (!person.Signature.IsNullOrEmpty())
                            person.SignatureBase64 = person.Signature.GetImagePath().ConvertPictureToBase64();
                    }
                }

                result.Add(item);
            }
            return result;
        }
    }
}
