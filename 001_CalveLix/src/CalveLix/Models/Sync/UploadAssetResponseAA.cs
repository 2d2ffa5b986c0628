/*
 * One observation answer to upload; Response is sent under the name ResponseJson through a
 * read-only property.
 */
using Newtonsoft.Json;

namespace CalveLix.Models.Sync
{
    public class UploadAssetResponseAA
    {
        public int ObservationID { get; set; }

        [JsonIgnore]
        public string Response { get; set; }
        public string ResponseJson {
            get { return this.Response; }
        }

		public string RagResult { get; set; }

        public int TaskObsID { get; set; }
    }
}
