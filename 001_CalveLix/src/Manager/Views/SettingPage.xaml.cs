/*
 * Builds the settings page from compiled markup and logs any build failure instead of throwing, so
 * the page still exists, possibly without content.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            try
            {
                // Applies the markup's title, navigation-bar setting and centred notice.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors("SettingPage", "SettingPage", ex.Message, ex, ex.StackTrace, false, true);
            }
        }
    }
}
