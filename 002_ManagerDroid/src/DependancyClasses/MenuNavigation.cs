/*
 * Opens the main screen after sign in, and closes the web view page.
 */
using CalveLix.Shared.Forms;
using CalveLix.Shared.Forms.Interfaces;
using Manager.Views;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public class MenuNavigation : IMenuNavigation
    {
        public void StartAct(ActivityList activityToStart)
        {
            // Posted to the UI thread, so the call returns before the page changes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Main replaces the root page with a new MainMasterDetailPage. Pop pops the detail
                // stack only when the root is a FlyoutPage; any other case does nothing.
                if (activityToStart == ActivityList.Main)
                    Xamarin.Forms.Application.Current.MainPage = new MainMasterDetailPage();
                else if (activityToStart == ActivityList.Pop && Xamarin.Forms.Application.Current.MainPage is FlyoutPage flyout)
                    await flyout.Detail.Navigation.PopAsync();
            });
        }
    }
}
