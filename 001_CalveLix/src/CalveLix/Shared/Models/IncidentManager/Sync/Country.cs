/*
 * Holds a country code paired with its display name for incident sync.
 */
namespace CalveLix.Shared.Models.IncidentManager.Sync
{
	public class Country
	{
		public string CountryCode { get; set; }
		public string CountryName { get; set; }
	}
}
