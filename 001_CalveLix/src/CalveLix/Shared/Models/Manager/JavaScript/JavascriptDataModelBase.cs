/*
 * Gives script messages a function type under the JSON name "functiontype". The generic form adds
 * a typed Data payload.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class JavascriptDataModelBase
    {
        [JsonProperty(PropertyName = "functiontype")]
        public int Functiontype { get; set; }
    }

    public class JavascriptDataModelBase<T> : JavascriptDataModelBase
    {
        public T Data { get; set; }
    }
}
