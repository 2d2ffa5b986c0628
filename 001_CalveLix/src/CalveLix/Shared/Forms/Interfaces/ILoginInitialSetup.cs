using System.Threading.Tasks;

namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// This interface helps in Setting the initial Login's handler and its method's.
    /// </summary>
    public interface ILoginInitialSetup
    {
        /// <summary>
        /// This method helps in Registering the Notification related informations.
        /// </summary>
        void RegisterNotification();

        /// <summary>
        /// Insert the Notification Token to the database.
        /// </summary>
        Task InsertNotificationTokenAsync();
    }
}
