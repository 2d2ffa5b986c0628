/*
 * Deserialises JSON Contains and Matches arrays as untyped object lists; Validation holds one in
 * its Exclude property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class Exclude
    {
        [JsonProperty("Contains")]
        public List<object> Contains { get; set; }

        [JsonProperty("Matches")]
        public List<object> Matches { get; set; }
    }
}
