using System.Threading.Tasks;

namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Defines the method to start the App. 
    /// </summary>
    public interface IInitialization
    {
        /// <summary>
        /// Helps you to initialize the setup.
        /// </summary>
        void Init();

        /// <summary>
        /// Helps you to clear the sync local db
        /// </summary>
        Task<bool> ClearDownAsync();
    }
}
