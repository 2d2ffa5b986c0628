/*
 * Photo attached to an entity, stored under Entity_Photo and serialized with its own JSON names.
 */
using System;
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class EntityPhoto
    {
        private const string TABLENAME = "Entity_Photo";
        
        [PrimaryKey, AutoIncrement, JsonProperty(PropertyName = "PhotoID", NullValueHandling = NullValueHandling.Ignore)]
        public int PhotoID { get; set; }

        /// <summary>
        /// EntityID, like TaskID below, is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public int EntityID { get; set; }

        /// <summary>
        /// Serialized as ImageName, and ImageExtension below as ImageType, matching the names
        /// UploadEntityPhoto and ReportPhotos use.
        /// </summary>
        [JsonProperty(PropertyName = "ImageName", NullValueHandling = NullValueHandling.Ignore)]
        public string ImageFileName { get; set; }

        [JsonProperty(PropertyName = "ImageType", NullValueHandling = NullValueHandling.Ignore)]
        public string ImageExtension { get; set; }
        
        [JsonProperty(PropertyName = "TimeStamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Carries the data layer's Ignore attribute, yet is still written to JSON as ImageContent.
        /// </summary>
        [Ignore, JsonProperty(PropertyName = "ImageContent")]
        public string ImageContent { get; set; }

        [JsonIgnore]
        public int TaskID { get; set; }
    }
}
