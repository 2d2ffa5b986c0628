/*
 * Holds a notification as the service sends it, with a typed creation time and optional key-value
 * data as JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalveLix.Shared.Models.Manager
{
    public class NotificationServiceModel
    {
        public Guid NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
        public int NotificationTypeId { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public string JsonAdditionalKeyValuePairs { get; set; }

        [JsonIgnore]
        public IDictionary<string, string> AdditionalKeyValuePairs
        {
            get
            {
                // Deserializes on each read, with no caching. Null or empty JSON gives null.
                if (JsonAdditionalKeyValuePairs != null && JsonAdditionalKeyValuePairs != string.Empty)
                {
                    return JsonConvert.DeserializeObject<IDictionary<string, string>>(JsonAdditionalKeyValuePairs);
                }
                return null;
            }
        }
        public string AdditionalData { get; set; }
    }
}
