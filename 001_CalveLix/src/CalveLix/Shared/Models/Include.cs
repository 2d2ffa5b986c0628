/*
 * Same shape as Exclude: JSON Contains and Matches arrays as object lists, held by Validation's
 * Include property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class Include
    {
        [JsonProperty("Contains")]
        public List<object> Contains { get; set; }

        [JsonProperty("Matches")]
        public List<object> Matches { get; set; }
    }
}
