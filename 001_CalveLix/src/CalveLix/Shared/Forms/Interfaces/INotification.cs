namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Defines the Notification implementation
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// Defines the alert implementation
        /// </summary>
        /// <param name="message">Message to be displayed</param>
        /// <param name="toastSpan">To define it is short or long msg</param>
        void Alert(string message, TSpan toastSpan);
        /// <summary>
        /// Defines the notification implementation
        /// </summary>
        /// <param name="notificationId">Notification Id</param>
        /// <param name="title">Title of the Notification</param>
        /// <param name="msg">Message to be displayed on Notification body</param>
        void ShowNotification(int notificationId, string title, string msg);
        /// <summary>
        /// Defines the sync Notification implementation
        /// </summary>
        /// <param name="notificationId">Notification Id</param>
        /// <param name="msg">Message to be displayed on Notification body</param>
        /// <param name="title">Title of the Notification</param>
        void SyncNotification(int notificationId, string msg = null, string title = "Zallazo Manager");
        /// <summary>
        /// Defines the Notification Cancel implementation
        /// </summary>
        /// <param name="id">Notification Id</param>
        void CancelNotification(int id);
        /// <summary>
        /// Defines the implementation to cancel all Notification
        /// </summary>
        void CancelAllNotification();
    }
}
