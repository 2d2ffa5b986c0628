// Stand-in for Plugin.FirebasePushNotification: the push service's current instance, its token and its five events.
using System;
using System.Collections.Generic;
using Plugin.FirebasePushNotification.Abstractions;

namespace Plugin.FirebasePushNotification.Abstractions
{
    /// <summary>
    /// The token here is a random 32-hex-digit GUID, and OnTokenRefresh is raised at once on the
    /// caller's thread. The real plugin instead receives its token from Firebase Cloud Messaging.
    /// </summary>
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);
    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);
}

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationService
    {
        public string Token { get; private set; }
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        public event FirebasePushNotificationResponseEventHandler OnNotificationAction;
        public event FirebasePushNotificationDataEventHandler OnNotificationDeleted;

        /// <summary>Makes a new device token and announces it, as the service does after registration.</summary>
        public void RegisterForPushNotifications()
        {
            Token = Guid.NewGuid().ToString("N");
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
        }

        public void UnregisterForPushNotifications() => Token = null;

        /// <summary>Hands the data of a notification the user opened to the app.</summary>
        public void RaiseNotificationOpened(IDictionary<string, object> data) =>
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationService Current { get; } = new FirebasePushNotificationService();
    }
}
