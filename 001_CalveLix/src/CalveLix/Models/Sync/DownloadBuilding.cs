/*
 * Downloaded building that adds a site id, a name and a country code.
 */
using CalveLix.Models.AssetAuditor;
using CalveLix.Shared.Models;

namespace CalveLix.Models.Sync
{
    public class DownloadBuilding : Building
    {
        public int SiteID { get; set; }
        public string BuildingName { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Hides Building's string LongLat; the reference's static type decides which one is read.
        /// </summary>
        public GeoLocation LongLat { get; set; }
    }
}
