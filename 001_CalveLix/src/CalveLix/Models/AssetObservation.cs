/*
 * An observation asked for an asset type and organisation, its allowed answers held in the string
 * ResponseList; the subclass adds TaskObsID.
 */
using CalveLix.Models.AssetAuditor;

namespace CalveLix.Models
{
    public class AssetObservation
    {
        public int ObservationID { get; set; }
        public string Observation { get; set; }
        public string ResponseList { get; set; }
        public int AssetTypeID { get; set; }
        public int OrgID { get; set; }
    }

    public class AssetTaskObservation : AssetObservation
    {
        public int TaskObsID { get; set; }
    }
}
