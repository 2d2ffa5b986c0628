/*
 * Two photo shapes for incidents. EntityPhoto is the stored row, mapped to table Entity_Photo with
 * an auto-numbered PhotoID. IncidentPhotos is an unkeyed record that carries the image Content and
 * file type next to its ids.
 */
using CalveLix.Shared.Data;
using CalveLix.Shared.Data.Base;


namespace CalveLix.Shared.Models.IncidentManager
{
    [Table("Entity_Photo")]
    public class EntityPhoto
    {
        [PrimaryKey, AutoIncrement]
        public int PhotoID { get; set; }
        public string ImageFileName { get; set; }
        public string ImageExtension { get; set; }
        public string Timestamp { get; set; }
        public int IncidentID { get; set; }
    }

    public class IncidentPhotos
    {
        public int ImageIncidentID { get; set; }
        public int ImageID { get; set; }
        public string Content { get; set; }
        public string FileType { get; set; }
        public string ImageFilename { get; set; }
        public string TimeStamp { get; set; }
    }
}
