/*
 * Row linking a task to an observation, downloaded in DownloadTMItems.MapTaskObservations.
 */
namespace CalveLix.Shared.Models
{
    public class MapTaskObservation
    {
        public int TaskObsID { get; set; }

        public int TaskID { get; set; }

        public int ObservationID { get; set; }                
    }
}
