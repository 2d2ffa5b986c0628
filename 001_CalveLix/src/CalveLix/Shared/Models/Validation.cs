/*
 * Answer rules for a ResponseItem or ValidationList: Min and Max stay null when absent from JSON,
 * Mandatory defaults to false, plus Exclude, Include and Threshold objects.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class Validation
    {
        [JsonProperty("Min")]
        public int? Min { get; set; }

        [JsonProperty("Max")]
        public int? Max { get; set; }

        [JsonProperty("Exclude")]
        public Exclude Exclude { get; set; }

        [JsonProperty("Include")]
        public Include Include { get; set; }

        [JsonProperty("Mandatory")]
        public bool Mandatory { get; set; }

        [JsonProperty("Threshold")]
        public Threshold Threshold { get; set; }
    }
}
