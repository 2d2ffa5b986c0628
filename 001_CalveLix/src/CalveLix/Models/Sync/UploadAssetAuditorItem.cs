/*
 * Upload payload for one task: timing, status, completion comment, entity, the nested building
 * tree and the signature.
 */
using Newtonsoft.Json;

namespace CalveLix.Models.Sync
{
    public class UploadAssetAuditorItem
    {
        public int TaskID { get; set; }
        public string Started { get; set; }
        public string Completed { get; set; }
        public int TaskStatusID { get; set; }
        /// <summary>
        /// Hidden from JSON and sent through the read-only CompletedComments instead, so the name
        /// sent differs from the one stored.
        /// </summary>
        [JsonIgnore]
        public string CompletionComment { get; set; }
        public string CompletedComments { get{ return this.CompletionComment; } }
        public int EntityID { get; set; }
        public UploadBuilding Building { get; set; }

        /// <summary>
        /// These four stay out of JSON; the nested Building carries fields of the same names.
        /// </summary>
        [JsonIgnore]
        public string FurtherComments { get; set; }
        [JsonIgnore]
        public string LongLat { get; set; }
        [JsonIgnore]
        public int BuildingID { get; set; }
        [JsonIgnore]
        public int? EntitySchematicID { get; set; }
        public string SignatureBase64 { get; set; }
        public string SignedPerson { get; set; }

        /// <summary>
        /// Builds a JSON-like summary by hand; Building's ids come through ?. and print empty when
        /// Building is null.
        /// </summary>
        public override string ToString()
        {
            return $"{{ \"TaskID\":{TaskID}, \"TaskStatusID\":{TaskStatusID}, \"Started\":{Started}, \"Completed\":{Completed}, "
                   + $"\"CompletedComments\":\"{CompletedComments}\", \"BuildingID\":{Building?.BuildingID}, \"EntityID\":{Building?.EntityID}, "
                   + $"\"SignedPerson\":{SignedPerson}, \"SignatureBase64\":{SignatureBase64} }}";
        }
    }
}
