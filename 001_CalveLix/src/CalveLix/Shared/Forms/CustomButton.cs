/*
 * Button subclass with no added members, giving a distinct type for styling or renderers.
 */
using Xamarin.Forms;


namespace CalveLix.Shared.Forms
{
    public class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }
}
