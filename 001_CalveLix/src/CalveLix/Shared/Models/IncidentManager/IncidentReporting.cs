/*
 * Storage and transfer models for incident reporting: the incident itself, the people linked to
 * it, people and sites, the sys_ lookup tables for incident type, person type and severity, sync
 * settings and country codes. Incident_Reporting refers to other records by id (SeverityTypeID,
 * IncidentTypeID, IncidentStatusID, RegionID and an optional BuildingID). Map_Incident_Person ties
 * a person entry to an incident through IncidentID. Dates are kept as strings, so their format is
 * set wherever they are written.
 */
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.IncidentManager
{
    public class Incident_Reporting
    {
        [PrimaryKey, AutoIncrement]
        public int IncidentId { get; set; }
        /// <summary>
        /// Held as text; nothing in this class parses or checks it, and the same holds for
        /// ReportedDate.
        /// </summary>
        public string DateOfIncident { get; set; }
        public int SeverityTypeID { get; set; }
        public string RAG { get; set; }
        public int RegionID { get; set; }
        /// <summary>
        /// Nullable, so an incident can be saved with no building.
        /// </summary>
        public int? BuildingID { get; set; }
        public int IncidentTypeID { get; set; }
        public string IncidentLocation { get; set; }
        public string Street { get; set; }
        public string Town { get; set; }
        public string CountryCode { get; set; }
        public string PostCode { get; set; }
        public string IncidentDesc { get; set; }
        public string InjuriesSustained { get; set; }
        public int ReportedByPersonID { get; set; }
        public string ReportedDate { get; set; }
        public int IncidentStatusID { get; set; }
        public string FirstAidTreatment { get; set; }
    }

    /// <summary>
    /// Unkeyed form of a person link: it carries PersonTypeName but has no IncidentID or MappingID,
    /// unlike Map_Incident_Person.
    /// </summary>
    public class MapIncidentPerson
    {
        public int MapIncidentID { get; set; }
        public int? PersonID { get; set; }
        public string NonEmployeeName { get; set; }
        public string NonEmployeePhone { get; set; }
        public int PersonTypeID { get; set; }
        public string PersonTypeName { get; set; }
    }

    public class Map_Incident_Person
    {
        [PrimaryKey, AutoIncrement]
        public int MappingID { get; set; }
        public int IncidentID { get; set; }
        /// <summary>
        /// Nullable, so a link row can exist without a PersonID and hold only the NonEmployee name
        /// and phone.
        /// </summary>
        public int? PersonID { get; set; }
        public string NonEmployeeName { get; set; }
        public string NonEmployeePhone { get; set; }
        public int PersonTypeID { get; set; }
        /// <summary>
        /// Newtonsoft.Json writes and reads this property under the key Signature, and the
        /// Signature property itself is JsonIgnore'd, so that JSON key always maps to
        /// SignatureBase64.
        /// </summary>
        [Ignore]
        [JsonProperty(PropertyName = "Signature")]
        public string SignatureBase64 { get; set; }
        [Ignore]
        public string PersonTypeName { get; set; }
        [JsonIgnore]
        public string Signature { get; set; }

        /// <summary>
        /// Doubled braces print literal braces, and values go in unquoted. For MappingID 3,
        /// IncidentID 10 and a null PersonID, the text starts { 'MappingID':3, 'IncidentID':10,
        /// 'PersonID':, and the signature fields are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{ 'MappingID':{0}, 'IncidentID':{1}, 'PersonID':{2}, 'NonEmployeeName':{3}, 'NonEmployeePhone':{4}, 'PersonTypeID':{5} }}"
                , MappingID, IncidentID, PersonID, NonEmployeeName, NonEmployeePhone, PersonTypeID);
        }


    }

    public class Person
    {
        [PrimaryKey]
        public int PersonID { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }

        [Ignore]
        public int PersonTypeID { get; set; }

        [Ignore]
        public string SignName { get; set; }

        [Ignore]
        public int MapID { get; set; }

        [Ignore]
        public string PersonTypeName { get; set; }
    }

    public class Site
    {
        [PrimaryKey]
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public string CountryCode { get; set; }
        public int RegionID { get; set; }
    }

    [Table("sys_IncidentType")]
    public class SysIncidentType
    {
        const string TABLENAME = "sys_IncidentType";
        [PrimaryKey]
        public int IncidentTypeID { get; set; }
        public string IncidentTypeName { get; set; }
    }

    [Table("sys_PersonType")]
    public class SysPersonType
    {
        const string TABLENAME = "sys_PersonType";
        [PrimaryKey]
        public int PersonTypeID { get; set; }
        public string PersonTypeName { get; set; }
    }

    [Table("sys_IncidentSeverity")]
    public class SysIncidentSeverity
    {
        const string TABLENAME = "sys_IncidentSeverity";
        [PrimaryKey]
        public int SeverityTypeID { get; set; }
        public string SeverityTypeName { get; set; }
    }

    public class SyncSettings
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int AutoSync { get; set; }
        public int WifiOnly { get; set; }
        public string LastSyncDate { get; set; }
        public int NotificationsEnabled { get; set; }
        public int SyncFrequencyMins { get; set; }
    }

    public class SysCountryCode
    {
        [PrimaryKey]
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
    }
}
