// Stands in for the Android side of Plugin.FirebasePushNotification: hands an opened notification's intent extras to the app.
using System.Linq;
using Android.App;
using Android.Content;
using Xamarin.Forms;

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>Raises OnNotificationOpened with the intent's extras once the activity has started.</summary>
        public static void ProcessIntent(Activity activity, Intent intent)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0) return;
            var data = extras.KeySet().ToDictionary(k => k, k => (object)extras.GetString(k));
            Device.BeginInvokeOnMainThread(() => CrossFirebasePushNotification.Current.RaiseNotificationOpened(data));
        }
    }
}
