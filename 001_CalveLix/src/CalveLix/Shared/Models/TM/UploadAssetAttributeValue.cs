/*
 * Pairs an asset attribute ID with its value for upload.
 */
namespace CalveLix.Shared.Models.TM
{
    public class UploadAssetAttributeValue
    {
        public int AssetAttributeID { get; set; }

        public string AttributeValue { get; set; }
    }
}
