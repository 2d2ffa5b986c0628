/*
 * Named space within an asset area; OrgID is nullable.
 */
namespace CalveLix.Models
{
    public class AssetSpace
    {
        public int AssetSpaceID { get; set; }
        public string AssetSpaceName { get; set; }
        public int? OrgID { get; set; }
        public int AssetAreaID { get; set; }
    }
}
