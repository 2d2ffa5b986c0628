using Xamarin.Essentials;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Defines the details for menu navigation
    /// </summary>
    public interface IMenuNavigation
    {
        /// <summary>
        /// Helps you to start the activity based on the given activity value
        /// </summary>
        /// <param name="activityToStart"></param>
        void StartAct(ActivityList activityToStart);
    }
}
