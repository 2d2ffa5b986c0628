/*
 * A MapEntity with its downloaded asset attached, held by DownloadTMTask.MappedAssetEntity.
 */
using CalveLix.Models;

namespace CalveLix.Shared.Models.TM
{
    public class DownloadTMMappedAssetEntity : MapEntity
    {
        public DownloadTMAsset Asset { get; set; }
    }
}
