/*
 * Report entry pairing an asset type and observation with the response JSON and RAG result. Every
 * field is nullable and marked NullValueHandling.Ignore, so fields left unset are omitted from the
 * JSON rather than written as null.
 */
using Newtonsoft.Json;

namespace CalveLix.Models.Report
{
    public class Observations
    {
        [JsonProperty(PropertyName = "AssetTypeID", NullValueHandling = NullValueHandling.Ignore)]
        public int? AssetTypeID { get; set; }
        [JsonProperty(PropertyName = "AssetObservation", NullValueHandling = NullValueHandling.Ignore)]
        public string AssetObservation { get; set; }
        [JsonProperty(PropertyName = "ObservationID", NullValueHandling = NullValueHandling.Ignore)]
        public int? ObservationID { get; set; }
        [JsonProperty(PropertyName = "ResponseJson", NullValueHandling = NullValueHandling.Ignore)]
        public string ResponseJson { get; set; }
        [JsonProperty(PropertyName = "RAGResult", NullValueHandling = NullValueHandling.Ignore)]
        public string RAGResult { get; set; }
    }
}
