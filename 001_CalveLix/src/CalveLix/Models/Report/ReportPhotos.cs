/*
 * Photo as it appears in a report, with its timestamp kept as a string.
 */
namespace CalveLix.Models.Report
{
    public class ReportPhotos
    {
        public int PhotoID { get; set; }
        public string ImageType { get; set; }
        public string ImageName { get; set; }
        public string ImageContent { get; set; }
        public string TimeStamp { get; set; }
    }
}
