/*
 * Hides the soft keyboard.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public class KeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            // Forms.Context must be an Activity, or this cast throws.
            var activity = (Activity)Forms.Context;
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // With no focused view there is no window token to pass, so nothing is hidden.
            if (activity.CurrentFocus != null)
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
        }
    }
}
