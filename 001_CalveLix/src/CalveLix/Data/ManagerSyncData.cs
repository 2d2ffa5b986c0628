/*
 * Manager version of the sync contract. Downloaded notifications are stored one by one through
 * NotificationData, and pending uploads depend only on whether a completed training course exists.
 * It reports no incomplete audits and supplies no upload items.
 */
using System.Collections.Generic;
using CalveLix.Shared;
using CalveLix.Shared.Data;
using CalveLix.Shared.Data.Manager;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Sync;

namespace CalveLix.Data
{
    public class ManagerSyncData : ISyncData<object>
    {
        public static void InsertDownloadedData(MobileManagerDownloadData download)
        {
            /*----Notification---*/
            foreach (var mobileNotification in download.MobileNotifications)
            {
                // An empty MobileNotifications list stores nothing; a null one throws.
                NotificationData.AddNotification(mobileNotification);
            }
        }
		
        public bool HasPendingUploads()
        {
         
            //Check if Any Training that is completed
            return TrainingData.CompletedCourseExists();
            
        }

        public bool HasIncompleteAudit()
        {
            // The Manager has no audits.
            return false;
        }

        public object GetUploadItem(int id)
        {
            // Returns null for any id, and UploadItems below returns null rather than an empty
            // list, so code that enumerates either needs a null check.
            return null;
        }

        public List<object> UploadItems
        {
            get
            {
                return null;
            }
        }
    }
}
