/*
 * Building node of an upload: entity id, optional schematic id and location, its assets, and the
 * building's own photos, attachments, notes, no-access record and missed-photo count, mirroring
 * UploadAsset.
 */
namespace CalveLix.Models.Sync
{
    public class UploadBuilding
    {
        public int BuildingID { get; set; }

        public int EntityID { get; set; }
        
        public int? EntitySchematicID { get; set; }

        public string LongLat { get; set; }

        public UploadAsset[] Assets { get; set; }

        public UploadEntityPhoto[] Photos { get; set; }

        public UploadEntityAttachement[] Attachments { get; set; }

        public UploadEntityNoAccess NoAccess { get; set; }

        public UploadEntityNote[] Notes { get; set; }

        public int MissedPhotoCount { get; set; }
    }
}
