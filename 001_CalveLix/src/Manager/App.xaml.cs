/*
 * Picks the first page from whether a user is stored locally, and wires Firebase push events when
 * the app starts. A token refresh re-registers the token through ILoginInitialSetup. An opened
 * notification's data dictionary is turned into a Notification model and passed to
 * NotificationNavigation for routing. Failures in startup, token registration and routing are
 * logged through ILoggerException and never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using Manager.Views;

using Manager.CommonClass;
using CalveLix.Shared.Models.Manager;

namespace Manager
{
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            try
            {
                InitializeComponent();

                // No stored user sends the user to sign in; otherwise the main master-detail
                // screen opens directly.
                if (!AccountData.HasLocalUser())
                {
                    MainPage = new LoginPage();
                }
                else
                {
                    MainPage = new MainMasterDetailPage(); ;
                }
            }
            catch (Exception e)
            {
                // If an exception is caught here, MainPage may have been left unset, because it is
                // only logged.
                DependencyService.Get<ILoggerException>().LogErrors("App", "App", e.Message, e, e.StackTrace);
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnTokenRefresh -= Current_OnTokenRefresh;
            // Each handler is removed before it is added again, so a repeated OnStart keeps
            // exactly one subscription for each named handler.
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnTokenRefresh += Current_OnTokenRefresh;

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationReceived -= Current_OnNotificationReceived;
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationReceived += Current_OnNotificationReceived;

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationOpened -= Current_OnNotificationOpened;
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationOpened += Current_OnNotificationOpened;

            // These anonymous handlers only write debug output and cannot be removed later,
            // because no reference to them is kept.
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                System.Diagnostics.Debug.WriteLine("Action");
            };

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
            {
                System.Diagnostics.Debug.WriteLine("Deleted");
            };
        }

        static async void Current_OnNotificationOpened(object source, Plugin.FirebasePushNotification.Abstractions.FirebasePushNotificationResponseEventArgs e)
        {
            // Payloads carrying a "profile" key are left alone and never reach routing.
            if (e.Data.ContainsKey("profile"))
            {
                return;
            }

            try
            {
                // Parsing failures from the payload, such as a missing type key or a malformed
                // Guid, surface here and are only logged.
                OnNotificationSelected(e.Data);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("App", "Current_OnNotificationOpened", ex.Message, ex, ex.StackTrace);
            }
        }

        static async void Current_OnNotificationReceived(object source, Plugin.FirebasePushNotification.Abstractions.FirebasePushNotificationDataEventArgs e)
        {
        }

        static async void Current_OnTokenRefresh(object source, Plugin.FirebasePushNotification.Abstractions.FirebasePushNotificationTokenEventArgs e)
        {
            try
            {
                // The token in the event args is not passed on, so InsertNotificationTokenAsync
                // obtains whatever token it registers by itself.
                await DependencyService.Get<ILoginInitialSetup>().InsertNotificationTokenAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("App", "Current_OnTokenRefresh", ex.Message, ex, ex.StackTrace);
            }

        }

        private static void OnNotificationSelected(IDictionary<string, object> data)
        {
            // The value is formatted to a string before conversion, so a payload value of "3" or 3
            // both become type 3. A missing "NotificationTypeId" key throws.
            Notification model = new Notification
            {
                NotificationTypeId = (NotificationType)Convert.ToInt32(string.Format("{0}", data["NotificationTypeId"]))
            };

            // The Guid keys are optional, but when present they must parse or Guid.Parse throws a
            // FormatException.
            if (data.ContainsKey("NotificationId"))
            {
                model.NotificationId = Guid.Parse(string.Format("{0}", data["NotificationId"]));
            }
            if (data.ContainsKey("NotificationGroupId"))
            {
                model.NotificationGroupId = Guid.Parse(string.Format("{0}", data["NotificationGroupId"]));
            }
            // Every payload entry, including the ones parsed above, is copied as a string, so a
            // null value throws here.
            model.AdditionalKeyValuePairs = data.ToDictionary(x => x.Key, x => x.Value.ToString());

            // Routing runs only after the model is fully built, so a parsing failure above means
            // no navigation happens.
            NotificationNavigation.OnNotificationSelected(model);
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
