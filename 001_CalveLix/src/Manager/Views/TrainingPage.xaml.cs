/*
 * Code-behind for a Xamarin.Forms page built from compiled XAML. Each lifecycle override wraps its
 * work in try/catch and sends any exception to an ILoggerException resolved through
 * DependencyService, tagged with the page and method name. On appearing, it runs the view model's
 * static load action, clears the master-detail actions, and forces a minimal iOS search bar. On
 * disappearing, it hides any open toolbar or filter list.
 */
using Manager.CustomClasses;
using Manager.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingPage : ContentPage
    {
        public TrainingPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("TrainingPage", "TrainingPage", ex.Message, ex, ex.StackTrace);
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                TrainingPageViewModel.LoadDataAction();
                MainMasterDetailPageViewModel.ClearActions(false);
                // The style is switched only while it is still Default, so any other style set
                // elsewhere is kept; the setting affects only iOS.
                if(Xamarin.Forms.PlatformConfiguration.iOSSpecific.SearchBar.GetSearchBarStyle(searchBar.On<Xamarin.Forms.PlatformConfiguration.iOS>()) == Xamarin.Forms.PlatformConfiguration.iOSSpecific.UISearchBarStyle.Default)
                    Xamarin.Forms.PlatformConfiguration.iOSSpecific.SearchBar.SetSearchBarStyle(searchBar.On<Xamarin.Forms.PlatformConfiguration.iOS>(), Xamarin.Forms.PlatformConfiguration.iOSSpecific.UISearchBarStyle.Minimal);
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("TrainingPage", "OnAppearing", ex.Message, ex, ex.StackTrace);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                if(SecondaryToolbarListView.IsVisible)
                    SecondaryToolbarListView.IsVisible = false;

                if (filterList.IsVisible)
                {
                    filterList.IsVisible = false;
                    // The filter button's background is reset whenever its list is hidden, so the
                    // page reappears with both closed.
                    filter.BackgroundColor = Color.White;
                }              
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("TrainingPage", "OnDisappearing", ex.Message, ex, ex.StackTrace);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the back press as handled, so the hardware back button never
            // leaves this page, whatever the base call returns.
            return true;
        }
    }
}
