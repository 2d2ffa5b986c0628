/*
 * Carries one incident for upload, with its date, severity, building, type, address and injury
 * details. Its photos and linked persons travel as nested lists. ToString builds a single-quoted,
 * JSON-like summary for text output.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalveLix.Shared.Models.IncidentManager.Sync
{
	public class UploadIMItem
	{
		public int IncidentID { get; set; }
		public string DateOfIncident { get; set; }
		public string TimeOfIncident { get; set; }
		public int SeverityTypeID { get; set; }
		public int BuildingID { get; set; }
		public int IncidentTypeID { get; set; }
		public string IncidentLocation { get; set; }
		public string Street { get; set; }
		public string Town { get; set; }
		public string CountryCode { get; set; }
		public string PostCode { get; set; }
		public string IncidentDesc { get; set; }
		public string InjuriesSustained { get; set; }
		public string ReportedDate { get; set; }
		public string FirstAidTreatment { get; set; }
		public List<IncidentPhoto> IncidentPhotos { get; set; }
		public List<Map_Incident_Person> IncidentPersons { get; set; }

		/// <summary>
		/// TimeOfIncident is not part of this text. A null IncidentPhotos list prints as the
		/// placeholder "No Photos Available", while a null IncidentPersons list prints as empty
		/// brackets. Each nested item contributes its own ToString output.
		/// </summary>
		public override string ToString() => string.Format(@"{{ 'IncidentID':{0}, 'DateOfIncident':{1}, 'SeverityTypeID':{2}, 'BuildingID':{3}, 'IncidentTypeID':{4}, 'IncidentLocation':{5}, 'Street':{6}, 'Town':{7}, 'CountryCode':{8}, 'PostCode':{9}, 'IncidentDesc':{10}, 'InjuriesSustained':{11}, 'ReportedDate':{12}, 'FirstAidTreatment':{13}, 'IncidentPhotos':[{14}], 'IncidentPersons':[{15}] }}"
			, IncidentID, DateOfIncident, SeverityTypeID, BuildingID, IncidentTypeID, IncidentLocation, Street, Town, CountryCode, PostCode, IncidentDesc, InjuriesSustained, ReportedDate, FirstAidTreatment
			, string.Join(",", IncidentPhotos?.Select(x => x.ToString()).ToArray() ?? new string[]{"No Photos Available"})
			, string.Join(",", IncidentPersons?.Select(x => x.ToString()).ToArray() ?? new string[0]));
	}
}
