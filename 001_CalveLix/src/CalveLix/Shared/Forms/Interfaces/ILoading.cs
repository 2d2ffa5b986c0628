using Xamarin.Forms;
namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Defines the details of Loading Page.
    /// </summary>
    public interface ILoading
    {
        /// <summary>
        /// Helps you to Initializes the loading page
        /// </summary>
        void InitLoadingPage(ContentView loadingPage=null);

        /// <summary>
        /// Helps you to show the loading page.
        /// </summary>
        void ShowLoadingPage();

        /// <summary>
        /// Helps you to hide the loading page.
        /// </summary>
        void HideLoadingPage();

    }
}
