/*
 * Popup page whose content is declared in compiled XAML and loaded by the constructor.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalveLix.Shared.Forms.Components.Alerts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopup : PopupPage
    {
        public AlertPopup()
        {
            // Builds the XAML-declared content; without this call the popup shows empty.
            InitializeComponent();
        }
    }
}
