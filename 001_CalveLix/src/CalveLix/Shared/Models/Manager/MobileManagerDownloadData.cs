/*
 * Bundles downloaded notifications with the last sync date and an optional sync alert.
 */
namespace CalveLix.Shared.Models.Manager
{
    public class MobileManagerDownloadData
    {
        public NotificationServiceModel[] MobileNotifications { get; set; }

        public string LastSyncDate { get; set; }

        public SyncAlert Alert { get; set; }
        /// <summary>
        /// Returns true only for a non-null, non-empty array, which gives the same result as
        /// HasData.
        /// </summary>
        public bool HasNotifications()
		{
			return MobileNotifications != null && MobileNotifications.Length > 0 ? true : false;
		}
        public bool HasData()
        {
            if (MobileNotifications != null && MobileNotifications.Length > 0)
            {
                return true;
            }

            return false;
        }
    }
}
