/*
 * Stores and reads notifications, and their content and template rows, in the local SQLite
 * database through DataService. Notifications are written with INSERT OR REPLACE, so a conflicting
 * existing row is replaced instead of raising an error. Each notification carries an expiry
 * timestamp in its NotificationLifeTime column, which DeleteExpiredNotifications compares with the
 * current time. Content and template rows have a LastUpdateDateTime, which the primary-data
 * queries return with their IDs. Title, Tag and the token have single quotes doubled before going
 * into SQL literals; other text passes through OverrideSingleQuote.
 */
using CalveLix.Data;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Models.Manager.ApiModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveLix.Shared.Data.Manager
{
    public class NotificationData
    {
        public static void AddNotification(NotificationServiceModel notificationServiceModel)
        {
            // The default life time is in minutes. A NotificationLifeTime entry in
            // AdditionalKeyValuePairs overrides it, and Convert.ToInt32 throws FormatException if
            // that entry is not numeric.
            int notificationLifeTime = 43200;
            if (notificationServiceModel.AdditionalKeyValuePairs != null && notificationServiceModel.AdditionalKeyValuePairs.TryGetValue("NotificationLifeTime", out string lifeTime))
                notificationLifeTime = Convert.ToInt32(lifeTime);

            // The NotificationLifeTime column receives an expiry timestamp, not a duration.
            // Placeholder {5}, the NotificationTypeId, is the only value left unquoted.
            string addNotificationQuery = @"INSERT OR REPLACE INTO Notifications (NotificationId, Title, Description, Tag, CreatedDatetime, NotificationTypeId, JsonAdditionalKeyValuePairs, AdditionalData, NotificationLifeTime) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', {5}, '{6}', '{7}', '{8}')";
            // Both timestamps use the same yyyy-MM-ddTHH:mm:ss.fff format so SQLite's DATETIME can
            // parse them. With the default, the stored expiry is
            // CreatedDatetime.AddMinutes(43200).
            DataService.ExecuteNonQuery(string.Format(addNotificationQuery, notificationServiceModel.NotificationId, notificationServiceModel.Title?.Replace("'", "''"), notificationServiceModel.Description.OverrideSingleQuote(), notificationServiceModel.Tag?.Replace("'", "''"), notificationServiceModel.CreatedDatetime.ToString("yyyy-MM-ddTHH:mm:ss.fff"), notificationServiceModel.NotificationTypeId, notificationServiceModel.JsonAdditionalKeyValuePairs.OverrideSingleQuote(), notificationServiceModel.AdditionalData.OverrideSingleQuote(), notificationServiceModel.CreatedDatetime.AddMinutes(notificationLifeTime).ToString("yyyy-MM-ddTHH:mm:ss.fff")));
        }

        public static void DeleteExpiredNotifications()
        {
            // The current local time, in the same format, is compared with each row's stored
            // expiry, and rows whose expiry is already past are deleted.
            string deleteExpiredNotification = "DELETE FROM Notifications WHERE DATETIME('" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff") + "') > DATETIME(NotificationLifeTime)";
            DataService.ExecuteNonQuery(deleteExpiredNotification);
        }

        public static IEnumerable<Notification> GetNotifications()
        {
            return DataService.ExecuteQuery<Notification>("SELECT * FROM Notifications");
        }

        public static Notification NotificationDetail(Guid notificationId)
        {
            // FirstOrDefault gives null when no notification has this ID.
            return DataService.ExecuteQuery<Notification>($"SELECT * FROM Notifications WHERE NotificationId = '{notificationId}'").FirstOrDefault();
        }

        public static void UpdateAdditionalData(Guid notificationId, string additionalData)
        {
            // Only AdditionalData of the matching row changes; if the ID is absent, no row is
            // affected.
            DataService.ExecuteNonQuery($"UPDATE Notifications SET AdditionalData = '{additionalData.OverrideSingleQuote()}' WHERE NotificationId = '{notificationId}'");
        }

        public static bool HasAdditionalData(int contentId)
        {
            // FirstOrDefault gives false when the content ID is not found.
            return DataService.ExecuteQuery<bool>($"SELECT HasAdditionalData FROM sys_NotificationContent WHERE NotificationContentID = {contentId}").FirstOrDefault();
        }

        public static NotificationContentTable NotificationContent(int contentId)
        {
            var result = DataService.ExecuteQuery<NotificationContentTable>($"SELECT * FROM sys_NotificationContent WHERE NotificationContentID = {contentId}");
            // A null result from the query is treated as not found and returns null.
            return result == null ? null : result.FirstOrDefault();            
        }

        public static NotificationTemplateTable NotificationTemplate(int templateId)
        {
            return DataService.ExecuteQuery<NotificationTemplateTable>($"SELECT * FROM sys_NotificationTemplate WHERE NotificationTemplateID = {templateId}").FirstOrDefault();
        }

        public static void InsertOrReplaceNotificationContent(NotificationContentTable notificationContent)
        {
            DataService.ExecuteInsertOrReplace(notificationContent);
        }

        public static void InsertOrReplaceNotificationTemplate(NotificationTemplateTable notificationTemplate)
        {
            DataService.ExecuteInsertOrReplace(notificationTemplate);
        }

        public static void InsertAppNotificationToken(App_NotificationToken notificationToken)
        {
            // INSERT OR REPLACE replaces a conflicting existing token row instead of failing.
            DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO App_NotificationToken ( Token, CreatedDatetime) VALUES ('{notificationToken.Token?.Replace("'", "''")}', '{notificationToken.CreatedDatetime.ToString("yyyy-MM-ddTHH:mm:ss.fff")}')");
        }

        public static bool IsNotificationExists(Guid id)
        {
            // The notification exists when the row count is above zero.
            return DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Notifications WHERE NotificationId = '{id}'") > 0;
        }

        public static List<NotificationContentPrimaryDataTable> GetAllNotificationPrimaryDataContents()
        {
            // A null query result becomes an empty list here, unlike the template query below,
            // which returns whatever DataService gives back.
            return DataService.ExecuteQuery<NotificationContentPrimaryDataTable>($"SELECT NotificationContentID, LastUpdateDateTime FROM sys_NotificationContent") ?? new List<NotificationContentPrimaryDataTable>();
        }

        public static List<NotificationTemplatePrimaryDataTable> GetAllNotificationPrimaryDataTemplates()
        {
            return DataService.ExecuteQuery<NotificationTemplatePrimaryDataTable>($"SELECT NotificationTemplateID, LastUpdateDateTime FROM sys_NotificationTemplate");
        }
    }
}
