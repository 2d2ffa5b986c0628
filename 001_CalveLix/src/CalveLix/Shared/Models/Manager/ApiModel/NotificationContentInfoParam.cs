/*
 * Carries lists of the primary-key-and-timestamp parts of notification content and template rows.
 */
using System.Collections.Generic;

namespace CalveLix.Shared.Models.Manager.ApiModel
{
    public class NotificationContentInfoParam
    {
        public List<NotificationContentPrimaryDataTable> Sys_NotificationContent { get; set; }
        public List<NotificationTemplatePrimaryDataTable> Sys_NotificationTemplate { get; set; }
    }
}
