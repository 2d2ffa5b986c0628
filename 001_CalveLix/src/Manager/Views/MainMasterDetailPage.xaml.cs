/*
 * Hosts a flyout page whose detail area is a navigation stack. It exposes static delegates so
 * other code can push or pop detail pages, close the drawer or toggle swipe gestures without
 * holding a reference to the page, and the constructor subscribes this instance's methods to them.
 */
using System;
using CalveLix.Shared.Forms.Interfaces;
using Manager.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMasterDetailPage : FlyoutPage
    {
        public static Action PresentAction { get; set; }
        public static Action<ContentPage> PushPageAction { get; set; }
        public static Action PopPageAction { get; set; }
        public static Action<bool> SwipeAction { get; set; }
        public MainMasterDetailPage()
        {
            try
            {
                InitializeComponent();
                // Runs before the += lines, because += on a static delegate adds to any handlers
                // it already holds.
                MainMasterDetailPageViewModel.ClearActions(true);
                PresentAction += PresentPage;
                PushPageAction += PushPage;
                PopPageAction += PopPage;
                SwipeAction += SwipeDrawer;
                Detail = new NavigationPage(new NotificationPage());
                IsPresented = false;
            }
            catch (Exception e)
            {
                // Errors are logged rather than rethrown, so construction can finish with the page
                // only partly set up.
                DependencyService.Get<ILoggerException>()
                    .LogErrors("MainMasterDetailPage", "MainMasterDetailPage", e.Message, e, e.StackTrace, false, false);
            }
        }

        void SwipeDrawer(bool isSwipe)
        {
            this.IsGestureEnabled = isSwipe;
        }

        async void PopPage()
        {
            await this.Detail.Navigation.PopAsync();
            // Closes the drawer only after the navigation has completed.
            PresentPage();
        }

        async void PushPage(ContentPage page)
        {
            await this.Detail.Navigation.PushAsync(page);
            PresentPage();
        }

        void PresentPage()
        {
            this.IsPresented = false;
        }
    }
}
