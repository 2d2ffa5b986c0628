/*
 * Sets up a page that dims its indicator overlay, turns on master-detail swiping and reloads its
 * view-model data each time it appears, and turns swiping off when it leaves. Errors in
 * construction and appearing are logged instead of thrown.
 */
using System;
using Manager.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            try
            {
                InitializeComponent();
                // Black at alpha 0.2 gives a translucent dim layer.
                gl_indicator.BackgroundColor = new Color(0, 0, 0, 0.2);
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPage), nameof(NotificationPage), ex.Message, ex, ex.StackTrace);
            }
        }


        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Paired with the false call in OnDisappearing, so swiping is enabled only while
                // this page shows.
                MainMasterDetailPage.SwipeAction.Invoke(true);
                NotificationPageViewModel.LoadDataAction.Invoke();
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPage), nameof(OnAppearing), ex.Message, ex, ex.StackTrace);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // The pop is not awaited.
                PopupNavigation.Instance.PopAsync();
                return true;
            }
            else
            {
                // Returning true in both branches means the back button never leaves this page.
                return true;
            }
        }

        protected override void OnDisappearing()
        {
            MainMasterDetailPage.SwipeAction.Invoke(false);
        }


    }
}
