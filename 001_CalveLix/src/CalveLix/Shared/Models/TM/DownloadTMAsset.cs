/*
 * Downloaded Asset extended with its area ID and owning building.
 */
using CalveLix.Shared.Models.SharedLmvTM;

namespace CalveLix.Shared.Models.TM
{
    public class DownloadTMAsset : Asset
    {
        public int AssetAreaID { get; set; }


        public DownloadTMBuilding Building { get; set; }
    }
}
