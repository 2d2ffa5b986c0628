/*
 * NoAccessReason is a reason row, and NoAccess is a reason with a comment, shaped for JSON; each
 * ToString returns its text, so converting either object to a string yields that text.
 */
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Models
{
    public class NoAccessReason
    {
        [PrimaryKey]
        public int ReasonID { get; set; }
        public string ReasonDescription { get; set; }

        public override string ToString()
        {
            return this.ReasonDescription;
        }
    }

    public class NoAccess
    {
        /// <summary>
        /// DefaultValueHandling.Ignore drops the id when it is 0, so an unset reason sends no
        /// NoAccessReasonID key.
        /// </summary>
        [JsonProperty(PropertyName = "NoAccessReasonID", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int NoAccessReasonID { get; set; }
        [JsonProperty(PropertyName = "Reason", NullValueHandling = NullValueHandling.Ignore)]
        public string Reason { get; set; }
        [JsonProperty(PropertyName = "Comment", NullValueHandling = NullValueHandling.Ignore)]
        public string Comment { get; set; }

        public override string ToString()
        {
            return this.Reason;
        }
    }
}
