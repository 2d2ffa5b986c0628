/*
 * Describes one photo attached to an incident, linked through IncidentID, with its image data
 * carried as a Base64 string.
 */
namespace CalveLix.Shared.Models.IncidentManager.Sync
{
    public class IncidentPhoto
    {
        public int PhotoID { get; set; }
		public string ImageFileName { get; set; }
		public string ImageExtension { get; set; }
        public string Timestamp { get; set; }
        public int IncidentID { get; set; }
		public string ImageBase64 { get; set; }

		/// <summary>
		/// The text form lists the identifying fields but leaves out ImageBase64, so the image data
		/// stays out of it.
		/// </summary>
		public override string ToString() => string.Format(@"{{ 'PhotoID':{0}, 'ImageFileName':{1}, 'ImageExtension':{2}, 'Timestamp':{3}, 'IncidentID':{4} }}"
			, PhotoID, ImageFileName, ImageExtension, Timestamp, IncidentID);
	}
}
