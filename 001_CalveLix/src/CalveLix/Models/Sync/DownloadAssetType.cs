/*
 * Asset type downloaded together with its observations.
 */
namespace CalveLix.Models.Sync
{
    public class DownloadAssetType : AssetType
    {
        public AssetObservation[] Observations { get; set; }
    }
}
