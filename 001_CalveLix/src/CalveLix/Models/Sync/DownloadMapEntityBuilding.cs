/*
 * Map entity downloaded with its full building record.
 */
namespace CalveLix.Models.Sync
{
    public class DownloadMapEntityBuilding : MapEntity
    {
        public DownloadBuilding Building { get; set; }
    }
}
