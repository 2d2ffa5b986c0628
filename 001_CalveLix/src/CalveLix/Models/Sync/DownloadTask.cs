/*
 * Task downloaded with its mapped entity and that entity's building.
 */
using CalveLix.Models;
using CalveLix.Shared.Models;

namespace CalveLix.Models.Sync
{
    public class DownloadTask : Task
    {
        public DownloadMapEntityBuilding MappedEntityBuilding { get; set; }
    }
}
