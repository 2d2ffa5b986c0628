/*
 * TM-side copies of the upload shapes for an asset, its signatures and its asset requests, with
 * the same property names and ToString output as the LMV ones. Because the type names match the
 * LMV ones, code that imports both namespaces must qualify them.
 */
using CalveLix.Models.Sync;
using CalveLix.Shared.Models.SharedLmvTM;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace CalveLix.Shared.Models.TM
{
    public class UploadAsset
    {
        public int AssetID { get; set; }
        public int EntityID { get; set; }
        public int AssetTypeID { get; set; }
        public int AssetAreaID { get; set; }
        /// <summary>
        /// Name is JsonIgnore'd and read through AssetName, so JSON output names it AssetName and
        /// incoming JSON never sets Name.
        /// </summary>
        [JsonIgnore]
        public string Name { get; set; }
        public string AssetName { get { return Name; } }
        public string Barcode { get; set; }
        public string Description { get; set; }
        public string RAG { get; set; }
        public string FurtherComments { get; set; }
        public int BuildingID { get; set; }
        public UploadEntityPhoto[] Photos { get; set; }
        public UploadEntityNoAccess NoAccess { get; set; }
        public UploadEntityNote[] Notes { get; set; }
        public UploadAssetAttributeValue[] AttributeValues { get; set; }
        public uploadAssetResponse[] AssetResponses { get; set; }
        public UploadAssetSample[] AssetSamples { get; set; }
        public string LongLat { get; set; }
        public int MissedPhotoCount { get; set; }
    }

    public class Signatures
    {
        public int SignatureID { get; set; }
        public string SignatureBase { get; set; }
        public string SignedPerson { get; set; }
        public DateTime SignedDatetime { get; set; }
        public int[] TaskIDs { get; set; }

        /// <summary>
        /// TaskIDs must be non-null here; ids 2, 5 and 9 join as 2,5,9.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{'SignatureBase':{0}, 'SignatureID':{1}, 'SignaturePerson':{2}, 'SignatureDatetime':{3},'TaskIDs:'{4}}}"
                , SignatureBase, SignatureID, SignedPerson, SignedDatetime, string.Join(",",TaskIDs));
        }
    }

    public class AssetRequest
    {
        public int AssetRequestID { get; set; }
        public int AssetID { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// string.Format formats RequestedDatetime with the current culture, so its printed form
        /// depends on the device settings.
        /// </summary>
        public DateTime RequestedDatetime { get; set; }        public override string ToString()
        {
            return string.Format("{{'AssetRequestID':{0}, 'AssetID':{1}, 'Barcode':{2}, 'RequestedDatetime':{3}}}"
                , AssetRequestID, AssetID, Barcode, RequestedDatetime);
        }
    }

}
