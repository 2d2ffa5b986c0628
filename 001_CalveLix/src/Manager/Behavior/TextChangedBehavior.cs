/*
 * Turns each text change in the attached SearchBar into a run of its SearchCommand with the new
 * text, so searches follow typing. The handler is hooked on attach and removed on detach.
 */
using Xamarin.Forms;

namespace Manager.Behavior
{
    public class TextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = sender as SearchBar;
            // Nothing runs when no command is bound to the SearchBar.
            searchBar.SearchCommand?.Execute(e.NewTextValue);
        }
    }
}
