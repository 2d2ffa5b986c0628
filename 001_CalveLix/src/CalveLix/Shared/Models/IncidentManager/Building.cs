/*
 * Storage model for one building: an auto-numbered key, a name, the SiteID of the site it belongs
 * to and a postal address.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Shared.Models.IncidentManager
{
	public class Building
	{
		[PrimaryKey, AutoIncrement]
		public int BuildingID { get; set; }
		public string BuildingName { get; set; }
		public int SiteID { get; set; }
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string City { get; set; }
		public string Postcode { get; set; }
	}
}
