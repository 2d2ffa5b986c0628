/*
 * Sync request holding a last sync date string and an array of task ids.
 */
namespace CalveLix.Models.Sync
{
    public class DownloadData
    {
        public string LastSyncDate { get; set; }
        public int[] TaskIDs { get; set; }
    }
}
