/*
 * Downloaded building record: its identifiers, address lines, city, postcode, country code,
 * schematic ID, and both the Site object and a separate SiteID. LongLat is a GeoLocation, whose
 * ToString puts longitude first.
 */
using CalveLix.Shared.Models.SharedLmvTM;

namespace CalveLix.Shared.Models.TM
{
    public class DownloadTMBuilding
    {
        public int BuildingID { get; set; }

        public int BuildingEntityID { get; set; }

        public string BuildingName { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        public string Postcode { get; set; }

        public GeoLocation LongLat { get; set; }

        public string CountryCode { get; set; }

        public Site Site { get; set; }

        public int EntitySchematicID { get; set; }

        public int SiteID { get; set; }
    }
}
