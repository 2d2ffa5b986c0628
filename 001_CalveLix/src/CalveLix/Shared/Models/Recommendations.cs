/*
 * Plain row pairing a recommendation text with its RAG result, value, type ID and tag, plus a
 * TaskObsID that ties it to the task-observation mapping of the same name in MapTaskObservation.
 */
namespace CalveLix.Shared.Models
{
    public class Recommendations
    {
        /// <summary>
        /// Recommendation.
        /// </summary>
        public string Recommendation { get; set; }

        /// <summary>
        /// ragresult
        /// </summary>
        public string RagResult { get; set; }

        /// <summary>
        /// Value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// TypeID.
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// Tag.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// ObsID column on FK_TaskObsID
        /// </summary>
        public int TaskObsID { get; set; }
    }
}
