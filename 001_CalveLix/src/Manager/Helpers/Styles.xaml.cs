/*
 * Fills this resource dictionary with the colours and styles declared in its paired XAML.
 */
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Manager.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call the dictionary stays empty and colorPrimary lookups fail.
            InitializeComponent();
        }
    }
}
