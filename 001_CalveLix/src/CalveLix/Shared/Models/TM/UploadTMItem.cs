/*
 * Top-level upload for one task, bundling the task item, signatures and asset requests; PersonID
 * stays out of the serialised JSON.
 */
using System;
using CalveLix.Shared.Models;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.TM
{
    public class UploadTMItem
    {
        [JsonIgnore]
        public int PersonID { get; set; }

        public UploadTMTaskItem Task { get; set; }

        public Signatures[] Signatures { get; set; }

        public AssetRequest[] AssetRequests { get; set; }

        /// <summary>
        /// Builds a text form by hand with single-quoted keys, relying on each element's own
        /// ToString; a null Task prints empty braces and a null array prints null.
        /// </summary>
        public override string ToString()
        {
            return "{'Task': {" +
                   (Task == null ? "" : Task.ToString()) +
                   "}, 'Signatures':" +
                   (this.Signatures == null ? "null" : "[" + string.Join(",", this.Signatures.Select(x => x.ToString())) + "]") +
                   String.Format(@", 'AssetRequests':{0}", AssetRequests == null ? "null" : "[" + string.Join(",", AssetRequests.Select(x => x.ToString())) + "]") +
                   "}";
        }
    }
}
