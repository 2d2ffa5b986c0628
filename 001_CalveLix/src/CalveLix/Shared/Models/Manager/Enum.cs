/*
 * Lists the web apps, text tags, notification kinds and course states used on the manager side.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace CalveLix.Shared.Models.Manager
{
    public enum WebApps
    {
        /// <summary>
        /// Each member's Description holds a bracketed token, not an address.
        /// </summary>
        [Description("[URL_Api]")]
        Api = 1,
        [Description("[URL_Manager]")]
        Manager = 2,
        [Description("[URL_Elearning]")]
        Elearning = 3,
        [Description("[URL_FileViewer]")]
        FileViewer = 4,
        [Description("[URL_Lims]")]
        Lims = 5

    }

    public enum LocalTags
    {
        [Description("[__RECIPIENTNAME]")]
        Recipientname = 0,
        [Description("[__NOTIFICATIONID]")]
        NotificationId = 1
    }

    public enum NotificationType
    {
        Unknown = 0,
        Course = 1,
        Qualification = 2,
        Report = 3,
        Alert = 4,
        Html = 5,
        Html_Source=6
    }

    public enum UserCourseStatus
    {
        /// <summary>
        /// NotStarted is 0, so a new status defaults to it; FailedToSync is kept apart from Passed
        /// and Failed.
        /// </summary>
        NotStarted = 0,
        Started = 1,
        Passed = 2,
        Failed = 3,
        FailedToSync = 4
    }
}
