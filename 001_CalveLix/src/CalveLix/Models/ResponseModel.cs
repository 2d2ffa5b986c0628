/*
 * Wraps a list of Response options under the JSON key Values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveLix.Models
{
    public class ResponseModel
    {
        [JsonProperty(PropertyName = "Values")]
        public List<Response> Values { get; set; }
    }
}
