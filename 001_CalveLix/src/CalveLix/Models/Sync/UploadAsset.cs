/*
 * Asset as uploaded: the base asset plus its map entity id, observation answers, photos,
 * attachments, notes, one no-access record and a missed-photo count.
 */
using Newtonsoft.Json;
using CalveLix.Models.AssetAuditor;

namespace CalveLix.Models.Sync
{
	public class UploadAsset : Asset
	{
		public int MapEntityID { get; set; }
		public UploadAssetResponseAA[] ObservationResponses { get; set; }
        public UploadEntityPhoto[] Photos { get; set; }
        public UploadEntityAttachement[] Attachments { get; set; }
        public UploadEntityNoAccess NoAccess { get; set; }
        public UploadEntityNote[] Notes { get; set; }
        public int MissedPhotoCount { get; set; }
	}
}
