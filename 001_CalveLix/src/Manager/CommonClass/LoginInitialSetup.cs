/*
 * Sets up push notifications after login through the Firebase plugin. RegisterNotification asks
 * the plugin to register the device. InsertNotificationTokenAsync stores the plugin's token with
 * device details locally, then hands it to NotificationService. Nothing is stored or sent while
 * there is no token or no local user.
 */
using System;
using System.Threading.Tasks;
using CalveLix.Shared.Api;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Data.Manager;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace Manager.CommonClass
{
    public class LoginInitialSetup : ILoginInitialSetup
    {
        public void RegisterNotification()
        {
            CrossFirebasePushNotification.Current.RegisterForPushNotifications();
        }

        public async Task InsertNotificationTokenAsync()
        {
            // Without a token or a local account there is nothing to record, so the task completes
            // without doing anything.
            if (!string.IsNullOrEmpty(CrossFirebasePushNotification.Current.Token) && AccountData.HasLocalUser())
            {
                App_NotificationToken notificationToken = new App_NotificationToken
                {
                    Token = CrossFirebasePushNotification.Current.Token,
                    CreatedDatetime = DateTime.Now,
                    DeviceOs = DeviceInfo.Platform.ToString(),
                    DeviceVersion = DeviceInfo.Version.ToString(),
                    DeviceName = DeviceInfo.Name.ToString(),
                };

                // The token is saved locally before the awaited service call, so the local copy
                // exists even if that call throws.
                CalveLix.Shared.Data.Manager.NotificationData.InsertAppNotificationToken(notificationToken);

                await NotificationService.AddAppNotificationToken(notificationToken);
            }
        }
    }
}
