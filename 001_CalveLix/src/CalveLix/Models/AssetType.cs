/*
 * Asset type with its optional category id and name and an optional organisation id.
 */
namespace CalveLix.Models
{
    public class AssetType
    {
        public int AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public int? AssetCategoryID { get; set; }
        public string AssetCategoryName { get; set; }
        public int? OrgID { get; set; }
    }
}
