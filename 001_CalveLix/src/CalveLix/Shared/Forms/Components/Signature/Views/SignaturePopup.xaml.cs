/*
 * Popup page whose layout and bindings come from XAML.
 */
namespace CalveLix.Shared.Forms.Components.Signature.Views {
    public partial class SignaturePopup : global::Rg.Plugins.Popup.Pages.PopupPage {
        public SignaturePopup() {
            // Builds the XAML-defined layout and bindings.
            this.InitializeComponent();
        }
    }
}
