/*
 * Building row with address parts, a LongLat kept as one string and the id of its entity
 * schematic; BuildingID is auto-incremented.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models.AssetAuditor
{
	public class Building
	{
		[PrimaryKey, AutoIncrement]
		public int BuildingID { get; set; }

		public string AddressLine1 { get; set; }

		public string AddressLine2 { get; set; }

		public string City { get; set; }

		public string PostCode { get; set; }

        public string LongLat { get; set; }

        public int EntitySchematicID { get; set; }
	}
}
