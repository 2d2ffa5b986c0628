/*
 * Download payload for a sync: tasks, asset types, schematics, spaces, no-access reasons, ids of
 * tasks to remove and a sync date string.
 */
using CalveLix.Models;
using CalveLix.Models.AssetAuditor;
using CalveLix.Shared.Models;

namespace CalveLix.Models.Sync
{
    public class DownloadAssetAuditorItems : IDownloadItemBase
    {
        public string LastSyncDate { get; set; }
        public DownloadTask[] Tasks { get; set; }
        public DownloadAssetType[] AssetType { get; set; }
		public EntitySchematic[] EntitySchematic { get; set; }
		public AssetSpace[] AssetSpace { get; set; }
        public NoAccessReason[] NoAccessReason { get; set; }
        public int[] RemoveTasks { get; set; }

        /// <summary>
        /// True when any array is non-null and non-empty; a null array makes its ?.Length
        /// comparison false, and LastSyncDate is not considered.
        /// </summary>
        public bool HasData()
        {
            return 
                this.Tasks?.Length > 0 ||
                this.AssetType?.Length > 0 ||
                this.AssetSpace?.Length > 0 ||
                this.EntitySchematic?.Length > 0 ||
                this.NoAccessReason?.Length > 0 ||
                RemoveTasks?.Length > 0;
        }

        public bool HasTasks() { 
            return this.Tasks.Length > 0;
        }

    }
}
