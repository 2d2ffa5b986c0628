/*
 * Groups arrays of full notification content and template rows under their table names.
 */
namespace CalveLix.Shared.Models.Manager.ApiModel
{
    public class NotificationContentInfo
    {
        public NotificationContentTable[] Sys_NotificationContent { get; set; }
        public NotificationTemplateTable[] Sys_NotificationTemplate { get; set; }
	}
}
