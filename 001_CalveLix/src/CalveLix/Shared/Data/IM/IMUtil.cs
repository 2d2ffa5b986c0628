/*
 * Static data-access helpers for incidents, the people mapped to them, photos and lookup lists.
 * Each member builds an SQL string and hands it to DataService, which maps the rows onto the model
 * type given as the generic argument. The list properties run a fresh query on every get and cache
 * nothing, so callers should read one once and reuse the result. Insert helpers return the new key
 * by reading the largest ID in the table straight after the insert, which assumes the inserted row
 * got the highest value. Incidents, their mapped persons and their photos are linked through
 * IncidentID.
 */
using CalveLix.Data;
using CalveLix.Shared.Models.IncidentManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveLix.Shared.Data.IM
{
    public static class IMUtil
    {
        public static List<Person> Employees
        {
            get { return DataService.ExecuteQuery<Person>("SELECT PersonID, FullName, Phone FROM Person ORDER BY FullName"); }
        }

        public static List<Site> Sites
        {
            // The inner join keeps only sites that have at least one building, and DISTINCT lists
            // each such site once however many buildings it has.
            get { return DataService.ExecuteQuery<Site>("SELECT DISTINCT s.SiteID, s.SiteName, s.CountryCode, s.RegionID FROM Site s INNER JOIN Building b ON s.SiteID = b.SiteID ORDER BY SiteName"); }
        }

        public static List<EntityPhoto> GetPhotoData(int incidentId)
        {
            // Photos come back oldest first by Timestamp.
            return DataService.ExecuteQuery<EntityPhoto>($"SELECT PhotoID, ImageFileName, ImageExtension, Timestamp, IncidentID FROM Entity_Photo WHERE IncidentID = '{incidentId}' ORDER BY Timestamp");
        }

        public static List<Building> Buildings
        {
            get { return DataService.ExecuteQuery<Building>("SELECT BuildingID, BuildingName, SiteID, AddressLine1, AddressLine2, City, Postcode FROM Building ORDER BY BuildingName"); }
        }

        public static List<SysIncidentSeverity> Severities
        {
            get { return DataService.ExecuteQuery<SysIncidentSeverity>("SELECT SeverityTypeID, SeverityTypeName FROM sys_IncidentSeverity ORDER BY SeverityTypeName"); }
        }

        public static List<SysIncidentType> IncidentTypes
        {
            get { return DataService.ExecuteQuery<SysIncidentType>("SELECT IncidentTypeID, IncidentTypeName FROM sys_IncidentType ORDER BY IncidentTypeName"); }
        }

        public static List<SysCountryCode> GetCountryName(string country)
        {
            // Single quotes in the code are doubled so they stay inside the SQL literal.
            return DataService.ExecuteQuery<SysCountryCode>("SELECT CountryCode, CountryName FROM sys_CountryCode WHERE CountryCode = '" + country?.Replace("'", "''") + "'");
        }

        public static List<SysCountryCode> Countries
        {           
            // The sort puts IE first, GB second, and then every other country by name; for example
            // the list reads IE, GB, then the rest alphabetically.
            get { return DataService.ExecuteQuery<SysCountryCode>("SELECT CountryCode, CountryName FROM sys_CountryCode ORDER BY CASE WHEN CountryCode = 'IE' THEN 1 ELSE CASE WHEN CountryCode = 'GB' THEN 2 ELSE 3 END END, CountryName ASC"); }
        }

        public static int InsertPhoto(EntityPhoto photo)
        {
            DataService.ExecuteInsert(photo);
            // The new photo's ID is taken as the highest PhotoID in the table after the insert.
            return DataService.ExecuteScalar<int>("SELECT MAX(PhotoID) FROM Entity_Photo");
        }

        public static int GetPhotoCount(int id)
        {
            return DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Entity_Photo WHERE IncidentID = {id}");
        }

        public static int InsertPerson(Person person, int incidentId, bool isUpdate = false)
        {
            // A PersonID of 0 is stored as NULL. The name, phone and signature always go into the
            // non-employee and Signature columns, whatever the PersonID.
            var mappedPerson = new Map_Incident_Person
            {
                IncidentID = incidentId,
                PersonID = person.PersonID == 0 ? null : (int?)person.PersonID,
                PersonTypeID = person.PersonTypeID,
                NonEmployeeName = person.FullName,
                NonEmployeePhone = person.Phone,
                Signature = person.SignName
            };

            if (!isUpdate)
            {
                DataService.ExecuteInsert(mappedPerson);
            }
            else
            { 
                // An update targets the existing row through the MapID that the caller keeps on
                // the person.
                mappedPerson.MappingID = person.MapID;
                DataService.ExecuteUpdate(mappedPerson);
            }

            // An update returns the MapID it was given, and an insert returns the highest
            // MappingID after the insert.
            return isUpdate ? person.MapID : DataService.ExecuteScalar<int>("SELECT MAX(MappingID) FROM Map_Incident_Person");
        }

        public static void DeletePerson(Map_Incident_Person person)
        {
            DataService.ExecuteDelete(person);
        }

        public static int InsertIncident(Incident_Reporting incidentReporting)
        {
            DataService.ExecuteInsert(incidentReporting);
            // As with photos, the new incident's key is read back as the largest IncidentID.
            return DataService.ExecuteScalar<int>("SELECT MAX(IncidentID) FROM Incident_Reporting ");
        }

        public static void UpdateIncident(Incident_Reporting icidentReporting)
        {
            DataService.ExecuteUpdate(icidentReporting);
        }

        public static List<Incident_Reporting> Incidents
        {
            // Reads every incident row, with no filter and no ordering.
            get { return DataService.ExecuteQuery<Incident_Reporting>("SELECT DateOfIncident, SeverityTypeID, BuildingID, IncidentTypeID, IncidentLocation, Town, PostCode, IncidentDesc, InjuriesSustained, ReportedDate, FirstAidTreatment, IncidentID, RegionID, Street, CountryCode, IncidentStatusID, ReportedByPersonID, RAG FROM Incident_Reporting"); }
        }

        public static List<Incident_Reporting> GetIncident(int incidentId)
        {
            // Uses the same column set as Incidents, narrowed to one IncidentID.
            return DataService.ExecuteQuery<Incident_Reporting>($"SELECT DateOfIncident, SeverityTypeID, BuildingID, IncidentTypeID, IncidentLocation, Town, PostCode, IncidentDesc, InjuriesSustained, ReportedDate, FirstAidTreatment, IncidentID, RegionID, Street, CountryCode, IncidentStatusID, ReportedByPersonID, RAG FROM Incident_Reporting WHERE IncidentID = {incidentId}");
        }

        public static List<Map_Incident_Person> GetMappedPersons(int id, params int[] personTypeIds)
        {
            // The personTypeIds are joined with commas into the IN list; for example,
            // GetMappedPersons(7, 2, 4) filters IncidentID = 7 AND PersonTypeID IN (2,4). Passing
            // no type IDs leaves the list empty.
            return DataService.ExecuteQuery<Map_Incident_Person>($"SELECT MappingID, IncidentID, PersonID, NonEmployeeName, NonEmployeePhone, PersonTypeID, Signature FROM Map_Incident_Person WHERE IncidentID = {id} AND PersonTypeID IN ({string.Join(",", personTypeIds)})");
        }

        public static void DeleteIncident(Incident_Reporting incident)
        {
            DataService.ExecuteDelete(incident);
        }

        public static void DeleteMappedPerson(Map_Incident_Person mappedPerson)
        {
            DataService.ExecuteDelete(mappedPerson);
        }

        public static List<SysIncidentType> GetIncidentNames(int id)
        {
            // Only IncidentTypeName is selected, so only that field comes from the database.
            return DataService.ExecuteQuery<SysIncidentType>($"SELECT IncidentTypeName FROM sys_IncidentType WHERE IncidentTypeID = '{id}'");
        }

        public static void DeletePhoto(int photoId)
        {
            // Deletes by PhotoID alone, without loading the entity first.
            DataService.ExecuteNonQuery($"DELETE FROM Entity_Photo WHERE PhotoID = {photoId}");
        }

        public static List<SysPersonType> SysPersonTypes
        {
            // Person types 1 and 3 are left out of this list.
            get { return DataService.ExecuteQuery<SysPersonType>("SELECT PersonTypeID, PersonTypeName FROM sys_PersonType WHERE PersonTypeID NOT IN (1, 3) ORDER BY PersonTypeName"); }
        }
    }

}
