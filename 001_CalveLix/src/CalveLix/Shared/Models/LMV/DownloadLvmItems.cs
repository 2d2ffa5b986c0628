/*
 * Shapes the download payload for LMV sync. DownloadLvmItems bundles tasks, lookups and asset data
 * with a LastSyncDate and an optional Alert. Each DownloadLvmTask nests its mapped asset entity,
 * which nests the asset and its building. HasTasks and HasData let callers tell whether the
 * payload holds anything to apply. TaskNoAccess is the stored no-access row, mapped to table
 * Task_NoAccess.
 */
using System.Threading.Tasks;
using CalveLix.Models;
using CalveLix.Models.Sync;
using CalveLix.Shared.Data.Base;
using CalveLix.Shared.Models.SharedLmvTM;

namespace CalveLix.Shared.Models.LMV
{
    public class DownloadLvmItems: IDownloadItemBase
    {
        public string LastSyncDate { get; set; }
        public DownloadLvmTask[] Tasks { get; set; }

        public OrgLookup[] OrgLookups { get; set; }
        public MapTaskObservation[] MapTaskObservations { get; set; }
        public AssetAttributeValue[] AssetAttributeValues { get; set; }
        public AssetObservation[] AssetObservation { get; set; }
        public AssetType[] AssetType { get; set; }
        public EntitySchematic[] EntitySchematic { get; set; }
        public AssetSpace[] AssetSpace { get; set; }
        public AssetArea[] AssetArea { get; set; }
        public NoAccessReason[] NoAccessReason { get; set; }
        public SysDocumentType[] SysDocumentType { get; set; }
        /// <summary>
        /// AssetSample resolves to the AssetSample class in this namespace, because a type in the
        /// enclosing namespace wins over same-named types brought in by using directives.
        /// </summary>
        public AssetSample[] AssetSample { get; set; }
        public SyncAlert Alert { get; set; }
        public int[] RemoveTasks { get; set; } //task completed on other device;

        public bool HasTasks()
        {
            return Tasks != null && Tasks.Length > 0;
        }

        /// <summary>
        /// Only Tasks and MapTaskObservations count, and through ?. a null array counts as empty. A
        /// payload with only OrgLookups or an Alert gives false. One with no tasks but two
        /// observations gives true here, while HasTasks gives false.
        /// </summary>
        public bool HasData()
        {
            if( Tasks?.Length > 0 || MapTaskObservations?.Length > 0)
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// The base type is written in full to pick the Asset class from SharedLmvTM.
    /// </summary>
    public class DownloadLvmAsset : CalveLix.Shared.Models.SharedLmvTM.Asset
    {
        public int AssetAreaID { get; set; }
        public DownloadLvmBuilding Building { get; set; }
    }

    public class DownloadLvmBuilding
    {
        public int BuildingID { get; set; }
        public int BuildingEntityID { get; set; }
        public string BuildingName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Postcode { get; set; }

        public GeoLocation LongLat { get; set; }
        public string CountryCode { get; set; }
        public Site Site { get; set; }
        public int EntitySchematicID { get; set; }
        public int SiteID { get; set; }
    }

    /// <summary>
    /// CalveLix.Models.Task is named in full because this file imports System.Threading.Tasks, and
    /// that namespace's Task type would otherwise clash.
    /// </summary>
    public class DownloadLvmTask : CalveLix.Models.Task
    {
        public int OrgID { get; set; }
        public string AssignedDateTime { get; set; }
        public int AssignedTo { get; set; }
        public string TaskTitle { get; set; }
        public string TaskDescription { get; set; }
        public DownloadLvmMappedAssetEntity MappedAssetEntity { get; set; }
    }

    public class DownloadLvmMappedAssetEntity : CalveLix.Models.MapEntity
    {
        public DownloadLvmAsset Asset { get; set; }
    }

    [Table("Task_NoAccess")]
    public class TaskNoAccess : EntityNoAccess
    {
        const string TABLENAME = "Task_NoAccess";
        public string Tag { get; set; }
        public bool MarkNoAccess { get; set; }
        public string SignatureBase { get; set; }
        public string SignedPerson { get; set; }
    }
}
