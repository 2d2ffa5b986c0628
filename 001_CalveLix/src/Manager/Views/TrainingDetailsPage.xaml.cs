/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout and runs
 * TrainingDetailsPageViewModel.LoadDataAction each time the page appears; exceptions from either
 * step go to the ILoggerException service and are not rethrown.
 */
using System.Diagnostics.CodeAnalysis;
using Manager.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingDetailsPage : ContentPage
    {
        public TrainingDetailsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex)
            {
                // The constructor still completes after a failed layout load, so the page may show
                // without its controls.
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("TrainingDetailsPage", "TrainingDetailsPage", ex.Message, ex, ex.StackTrace, false, true);
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Called through the type name rather than an instance, after the base handler has
                // run.
                TrainingDetailsPageViewModel.LoadDataAction();
            }
            catch (System.Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("TrainingDetailsPage", "OnAppearing", ex.Message, ex, ex.StackTrace, false, true);
            }
        }
    }
}
