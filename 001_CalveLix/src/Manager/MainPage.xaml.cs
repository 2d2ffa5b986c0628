/*
 * Page code-behind whose constructor builds the controls declared in its XAML.
 */
using Xamarin.Forms;

namespace Manager
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
