/*
 * Shared models for the LMV and TM sides. They include stored rows for asset requests, signatures,
 * samples (table Asset_Sample), asset responses and assets, and an ApplicationSettings record.
 * TaskRecord and AssetRecord are flattened rows that copy asset, site, building and area names and
 * ids side by side. AssetArea, Org, OrgLookup, Site and SysDocumentType are unkeyed lookup shapes.
 * TaskRecord recomputes DueDate from DueDateText each time the text is set.
 */
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;
using System;

namespace CalveLix.Shared.Models.SharedLmvTM
{
    [Table("Asset_Request")]
    public class AssetRequest
    {
        const string TABLENAME = "Asset_Request";

        [PrimaryKey, AutoIncrement]
        public int AssetRequestID { get; set; }
        public int AssetID { get; set; }
        public string Barcode { get; set; }
        public DateTime RequestedDatetime { get; set; }
    }

    [Table("Signature")]
    public class TaskSignature
    {
        const string TABLENAME = "Signature";
        [PrimaryKey, AutoIncrement]
        public int SignatureID { get; set; }
        public string SignatureBase { get; set; }
        public string SignedPerson { get; set; }
        public DateTime SignedDatetime { get; set; }
    }

    public class ApplicationSettings
    {
        /// <summary>
        /// ID is the key but is not auto-numbered. GroupBy and CurrentOrg are nullable so they can
        /// hold no value, while the other int settings default to 0.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }

        public int Site { get; set; }
        public int Area { get; set; }
        public int Building { get; set; }
        public int? GroupBy { get; set; }
        public int ExpandCollapse { get; set; }
        public int CompleteTask { get; set; }
        public int OrderBy { get; set; }
        public int? CurrentOrg { get; set; }
    }

    public class AssetArea
    {
        public int AssetAreaID { get; set; }
        public string AssetAreaName { get; set; }
        public int OrgID { get; set; }
        public int BuildingID { get; set; }
    }

    public class AssetAttributeValue
    {
        public int AssetAttributeID { get; set; }

        public int AssetID { get; set; }

        public int AttributeValueID { get; set; }

        public string AttributeName { get; set; }

        /// <summary>
        /// Typed as object, so it holds whatever the deserializer produces. With Newtonsoft.Json a
        /// number arrives as long or double and a nested object as JObject, so readers must convert
        /// it before use.
        /// </summary>
        public object AttributeValue { get; set; }
    }

    public class TaskRecord : ICloneable
    {
        [PrimaryKey]
        public int TaskID { get; set; }
        public int AssetID { get; set; }
        public string AssetName { get; set; }
        public string AssetType { get; set; }
        public string Space { get; set; }
        public string Barcode { get; set; }
        public string Site { get; set; }
        public string Building { get; set; }
        public string Area { get; set; }
        public int Health { get; set; }
        public int OrgID { get; set; }
        public int SiteID { get; set; }
        public int AssetAreaID { get; set; }
        public int BuildingID { get; set; }
        public string TaskPlanTitle { get; set; }

        private string _duedatetext;
        public string DueDateText
        {
            get { return _duedatetext; }
            // Setting the text also sets DueDate. The text is parsed as day/month/four-digit year
            // with the invariant culture. For null or non-matching text, the result of
            // TryParseExact is not checked, so DueDate falls to DateTime.MinValue.
            set
            {
                _duedatetext = value;
                DateTime.TryParseExact(value, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dueDate);
                DueDate = dueDate;
            }
        }
        /// <summary>
        /// The private setter means DueDate changes only through DueDateText.
        /// </summary>
        public DateTime DueDate { get; private set; }

        [Ignore]
        public bool IsChecked { get; set; }
        public int AttemptCount { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every field is a value type or an immutable
        /// string, so changing the copy leaves the original as it was.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Each JsonProperty repeats the property's own name, so renaming a C# property keeps its JSON
    /// key unchanged.
    /// </summary>
    public class AssetRecord
    {
        [PrimaryKey]
        [Newtonsoft.Json.JsonProperty(PropertyName = "AssetID")]
        public int AssetID { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "AssetName")]
        public string AssetName { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "AssetType")]
        public string AssetType { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Space")]
        public string Space { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Barcode")]
        public string Barcode { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Asset")]
        public int Asset { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Site")]
        public string Site { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Building")]
        public string Building { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Area")]
        public string Area { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "Health")]
        public int Health { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "OrgID")]
        public int OrgID { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "SiteID")]
        public int SiteID { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "AssetAreaID")]
        public int AssetAreaID { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "BuildingID")]
        public int BuildingID { get; set; }

    }

    /// <summary>
    /// Stored response row with an auto-numbered ResponseID, tied to an asset through AssetID and
    /// to TaskObsID.
    /// </summary>
    public class Asset_Response
    {
        [PrimaryKey, AutoIncrement]
        public int ResponseID { get; set; }
        public string Response { get; set; }
        public string RAGResult { get; set; }
        public int AssetID { get; set; }
        public int TaskObsID { get; set; }
    }

    public class ModelMenu
    {
        public int ResourceId { get; set; }

        public string Name { get; set; }

        
    }

    public class Org
    {
        public int OrgID { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>
    /// Adds address, postcode and country to the OrgID and CompanyName inherited from Org.
    /// </summary>
    public class OrgLookup : Org
    {
        public string Address { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
    }

    /// <summary>
    /// The class is named SamplesTaken but is mapped to table Asset_Sample, with an auto-numbered
    /// SampleID.
    /// </summary>
    [Table("Asset_Sample")]
    public class SamplesTaken
    {
        const string TABLENAME = "Asset_Sample";

        [AutoIncrement, PrimaryKey]
        public int SampleID { get; set; }
        public int AnalysisTypeID { get; set; }
        public int AssetID { get; set; }
        public string DateOfSample { get; set; }
        public int SampleResultID { get; set; }
        public string DateOfResult { get; set; }
    }

    /// <summary>
    /// A smaller Site than the IncidentManager one: only id and name, with no country or region.
    /// </summary>
    public class Site
    {
        public int SiteID { get; set; }
        public string SiteName { get; set; }
    }
    
    public class SysDocumentType
    {
        /// <summary>
        /// The internal setter means only code in this assembly can assign it.
        /// </summary>
        public int DocumentCategoryID { get; internal set; }
        public int DocumentTypeID { get; set; }
        public string DocumentTypeName { get; set; }
    }

    public class TaskView
    {
        public int TaskID { get; set; }
        public string TaskPlanTitle { get; set; }
        public string TaskDescription { get; set; }
        public int Priority { get; set; }
        public string DueDate { get; set; }
        public int TaskStatusID { get; set; }
    }

    /// <summary>
    /// Stored asset row. AssetName maps to the column Name, and AssetStatusID is JsonIgnore'd, so
    /// it is neither written to nor read from JSON.
    /// </summary>
    public class Asset
    {
        [PrimaryKey,AutoIncrement]
        public int AssetID { get; set; }
        [Column("Name")]
        public string AssetName { get; set; }
        public string Barcode { get; set; }
        public int BuildingID { get; set; }
        public int AssetTypeID { get; set; }
        /// <summary>
        /// AssetSpaceID and Flag are nullable, so an asset can have no space and no flag.
        /// </summary>
        public int? AssetSpaceID { get; set; }
        [JsonIgnore]
        public int? AssetStatusID { get; set; }
        public string Description { get; set; }
        public string FurtherComments { get; set; }
        public int? Flag { get; set; }
        public string OldBarcode { get; set; }
    }
}
