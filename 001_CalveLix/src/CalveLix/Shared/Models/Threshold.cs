/*
 * Integer bounds and a recommendation deserialised from JSON; Validation holds one in its
 * Threshold property.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class Threshold
    {
        [JsonProperty("MinThreshold")]
        public int MinThreshold { get; set; }

        [JsonProperty("MaxThreshold")]
        public int MaxThreshold { get; set; }

        [JsonProperty("Recommendation")]
        public string Recommendation { get; set; }
    }
}
