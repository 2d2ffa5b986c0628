/*
 * Builds the busy overlay from its compiled XAML layout, then tints the outer grid to dim the
 * screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalveLix.Shared.Forms.Components.Loading.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView : ContentView
    {
        public LoadingView ()
        {
            InitializeComponent ();

            // Black at 30% alpha; this must follow InitializeComponent, which is what assigns
            // gl_indicator.
            gl_indicator.BackgroundColor = new Color(0, 0, 0, 0.3);
        }
    }
}
