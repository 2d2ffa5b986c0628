/*
 * A plain holder for a sync alert; DownloadTMItems carries one in its Alert property, so a
 * download response can deliver it.
 */
namespace CalveLix.Shared.Models
{
    /// <summary>
    /// This class is used to post a message to the front end that it must show in a 
    /// modal window after the application has been synced.
    /// </summary>
    public class SyncAlert
    {
        public bool IsForceMessage { get; set; }

        /// <summary>
        /// Alert message to show the user
        /// </summary>
        public string Message { get; set; }
    }
}
