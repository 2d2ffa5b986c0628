/*
 * Maps the SCORM "cmi.suspend_data" value to Result.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class ScormResultBase
    {
        [JsonProperty("cmi.suspend_data")]
        public string Result { get; set; }
    }
}
