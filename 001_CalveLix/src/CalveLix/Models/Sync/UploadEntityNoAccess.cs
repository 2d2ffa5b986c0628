/*
 * No-access record to upload for an entity.
 */
using System;

namespace CalveLix.Models.Sync
{
    public class UploadEntityNoAccess
    {
        public int NoAccessID { get; set; }

        public int ReasonID { get; set; }

        /// <summary>
        /// Mirrors ReasonID so the JSON carries the value under both names.
        /// </summary>
        public int NoAccessReasonID { get { return this.ReasonID; } }

        public DateTime TimeStamp { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Set only when both ids are non-zero; ReasonID 3 with NoAccessID 0 gives false.
        /// </summary>
        public bool IsSet()
        {
            return (this.NoAccessID != 0 && this.ReasonID != 0);
        }
    }
}
