/*
 * Shows the library's LoadingView in a dialog over the screen, and hides it.
 */
using Android.App;
using CalveLix.Shared.Forms.Components.Loading.Views;
using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public class LoadingHelper : ILoading
    {
        /// <summary>
        /// Static, so one dialog is shared by every LoadingHelper instance.
        /// </summary>
        static Dialog _dialog;

        public void InitLoadingPage(ContentView loadingPage = null)
        {
            _dialog = new Dialog(Forms.Context);
            _dialog.SetContentView(loadingPage ?? new LoadingView());
        }

        /// <summary>
        /// Builds the dialog with the default LoadingView on first use.
        /// </summary>
        public void ShowLoadingPage()
        {
            if (_dialog == null)
                InitLoadingPage();
            _dialog.Show();
        }

        /// <summary>
        /// Does nothing when no dialog has been created yet.
        /// </summary>
        public void HideLoadingPage()
        {
            _dialog?.Dismiss();
        }
    }
}
