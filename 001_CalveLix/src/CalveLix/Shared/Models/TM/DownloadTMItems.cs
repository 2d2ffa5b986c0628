/*
 * Holds one sync download: tasks, their observation mappings, asset lookups and samples, an
 * optional alert, the IDs of tasks to remove and the last sync date. Every array may be null, so
 * callers should check before reading it.
 */
using CalveLix.Models;
using CalveLix.Shared.Models.SharedLmvTM;
using CalveLix.Shared.Models.TM;

namespace CalveLix.Shared.Models.TM
{
    public class DownloadTMItems : IDownloadItemBase
    {
        public string LastSyncDate { get; set; }

        public DownloadTMTask[] Tasks { get; set; }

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

        public AssetSample[] AssetSample { get; set; }

        public SyncAlert Alert { get; set; }

        public int[] RemoveTasks { get; set; }

        /// <summary>
        /// True only when Tasks is non-null and holds at least one task.
        /// </summary>
        public bool HasTasks()
        {
            return Tasks != null && Tasks.Length > 0;
        }

        /// <summary>
        /// Also true when no tasks arrive but observation mappings do; lookups, samples, an alert
        /// or RemoveTasks alone still count as no data.
        /// </summary>
        public bool HasData()
        {
            if((Tasks != null && Tasks.Length > 0) || (MapTaskObservations != null && MapTaskObservations.Length > 0))
            {
                return true;
            }
            return false;
        }
    }
}
