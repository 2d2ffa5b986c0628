/*
 * A SearchBar subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace Manager.CustomClasses
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
}
