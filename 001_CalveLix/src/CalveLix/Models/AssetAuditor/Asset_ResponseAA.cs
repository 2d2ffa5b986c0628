/*
 * Stores one answer to an observation for an asset, with its RAG result, under the table name
 * Asset_Response rather than the class name.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models.AssetAuditor
{
    [Table(TABLENAME)]
	public class Asset_ResponseAA
	{
        private const string TABLENAME = "Asset_Response";

		[PrimaryKey, AutoIncrement]
		public int ResponseID { get; set; }

		public int ObservationID { get; set; }

		public string Response { get; set; }

		public string RAGResult { get; set; }

		public int AssetID { get; set; }
	}
}
