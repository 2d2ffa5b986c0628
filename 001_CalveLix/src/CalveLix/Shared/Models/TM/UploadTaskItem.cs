/*
 * Base upload fields for one task: ID, status, start and completion strings and a signature.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.TM
{
    public class UploadTaskItem
    {
        public int TaskID { get; set; }

        public int TaskStatusID { get; set; }

        public string Started { get; set; }

        public string Completed { get; set; }

        /// <summary>
        /// CompletionComments is ignored by JSON, so this read-only alias makes the comment
        /// serialise once, under the CompletedComments key.
        /// </summary>
        public string CompletedComments
        {
            get { return CompletionComments; }
        }

        [JsonIgnore]
        public string CompletionComments { get; set; }

        [JsonIgnore]
        public int AssociatedNotComplete { get; set; }


        [JsonIgnore]
        public int Associated { get; set; }

        public string Signature { get; set; }
    }

}
