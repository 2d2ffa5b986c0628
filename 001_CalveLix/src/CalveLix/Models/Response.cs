/*
 * One response option; Recommendation is dropped from JSON when null, while RAGResult and Value
 * are written even when null.
 */
using Newtonsoft.Json;

namespace CalveLix.Models
{
    public class Response
    {
        [JsonProperty(PropertyName = "Recommendation", NullValueHandling = NullValueHandling.Ignore)]
        public string Recommendation { get; set; }

        [JsonProperty(PropertyName = "RAGResult")]
        public string RAGResult { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }
    }
}
