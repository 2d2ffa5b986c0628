/*
 * Builds the forgot-password page, binds it to a new view model and dims the indicator overlay,
 * logging any construction failure through an ILoggerException service instead of throwing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Forms.Interfaces;

namespace CalveLix.Shared.Forms.Components.Accounts.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : ContentPage
	{
		public ForgotPasswordPage()
		{
			try
			{
				InitializeComponent();
				BindingContext = new ForgotPasswordPageViewModel();
				// Black at 20% opacity, so the content beneath stays visible.
				this.gl_indicator.BackgroundColor = new Color(0, 0, 0, .2);
			}
			catch (Exception e)
			{
				// The exception is swallowed, so the page is still returned even if setup stopped
				// partway.
				DependencyService.Get<ILoggerException>().LogErrors("ForgotPasswordPage", "ForgotPasswordPage", e.Message, e, e.StackTrace, false, true);
			}
		}
	}


}
