/*
 * Downloaded Task with its organisation, assignee and assignment time as a string, title and
 * description, and the mapped entity linking it to its asset and building.
 */
using CalveLix.Models;
using CalveLix.Shared.Models.SharedLmvTM;

namespace CalveLix.Shared.Models.TM
{
    public class DownloadTMTask : Task
    {
        public int OrgID { get; set; }

        public string AssignedDateTime { get; set; }

        public int AssignedTo { get; set; }

        public string TaskTitle { get; set; }

        public string TaskDescription { get; set; }

        public DownloadTMMappedAssetEntity MappedAssetEntity { get; set; }
    }
}
