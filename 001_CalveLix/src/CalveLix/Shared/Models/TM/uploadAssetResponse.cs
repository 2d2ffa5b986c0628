/*
 * Carries a response JSON string and RAG result for one task-observation mapping.
 */
namespace CalveLix.Shared.Models.TM
{
    public class uploadAssetResponse
    {
        public string ResponseJson { get; set; }

        public string RagResult { get; set; }

        public int TaskObsID { get; set; }
    }
}
