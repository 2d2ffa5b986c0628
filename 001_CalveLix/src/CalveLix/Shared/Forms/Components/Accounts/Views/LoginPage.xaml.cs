/*
 * Builds the sign-in page: inflates its XAML, binds a new LoginPageViewModel and gives
 * gl_indicator a 20% black background. Any exception in these steps is logged through the
 * registered ILoggerException instead of escaping the constructor.
 */
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalveLix.Shared.Forms.Components.Accounts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage() {
            try
            {
                InitializeComponent();

                BindingContext = new LoginPageViewModel();
                gl_indicator.BackgroundColor = Color.FromRgba(0, 0, 0, .2);


            }
            catch (Exception e) {

                DependencyService.Get<ILoggerException>().LogErrors("LoginPage", "LoginPage", e.Message, e, e.StackTrace, false, true);
            }
        }
    }
}
