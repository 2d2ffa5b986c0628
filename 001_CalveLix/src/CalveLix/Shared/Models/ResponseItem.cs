/*
 * Deserialised answer definition: an option-type code, the Option list to choose from and the
 * Validation rules an answer must meet.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class ResponseItem
    {
        [JsonProperty("OptionType")]
        public int OptionType { get; set; }

        [JsonProperty("Options")]
        public List<Option> Options { get; set; }

        [JsonProperty("Validation")]
        public Validation Validation { get; set; }
    }
}
