/*
 * Asset record keyed by an auto-incremented AssetID, pointing to its building, type and space by
 * integer ids; AssetStatusID alone is nullable.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models.AssetAuditor
{
	public class Asset
	{
	    [PrimaryKey, AutoIncrement]
		public int AssetID { get; set; }

		public string Name { get; set; }

		public string Barcode { get; set; }

		public int BuildingID { get; set; }

		public int AssetTypeID { get; set; }

        public int AssetSpaceID { get; set; }

        public int? AssetStatusID { get; set; }

		public string Description { get; set; }

        public string FurtherComments { get; set; }
    }
}
