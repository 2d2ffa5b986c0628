/*
 * Shows toasts and status-bar notifications for the shared code.
 */
using Android.App;
using Android.Widget;
using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public class NotificationHelper : INotification
    {
        public void Alert(string message, TSpan toastSpan)
        {
            // TSpan.TLong maps to a long toast; every other value gives a short one.
            Toast.MakeText(Forms.Context, message, toastSpan == TSpan.TLong ? ToastLength.Long : ToastLength.Short).Show();
        }

        public void ShowNotification(int notificationId, string title, string msg)
        {
            // Android replaces a shown notification that has the same id, so reusing an id updates
            // it rather than adding another.
            NotificationManager.FromContext(Forms.Context).Notify(notificationId, new Notification.Builder(Forms.Context).SetContentTitle(title).SetContentText(msg).Build());
        }

        /// <summary>
        /// Same as ShowNotification, but with a fixed default title; msg may be left null.
        /// </summary>
        public void SyncNotification(int notificationId, string msg = null, string title = "Zallazo Manager")
        {
            ShowNotification(notificationId, title, msg);
        }

        public void CancelNotification(int id)
        {
            NotificationManager.FromContext(Forms.Context).Cancel(id);
        }

        /// <summary>
        /// Removes every notification this app has posted, not only the sync ones.
        /// </summary>
        public void CancelAllNotification()
        {
            NotificationManager.FromContext(Forms.Context).CancelAll();
        }
    }
}
