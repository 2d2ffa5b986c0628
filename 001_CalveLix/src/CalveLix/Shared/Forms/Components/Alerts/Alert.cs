/*
 * Sets the shared static properties for one alert and then pushes a new AlertPopup, with
 * animation, through the popup navigation service. All three show methods assign every property
 * before pushing, so each call fully replaces the previous alert's settings. The popup gets no
 * arguments, so any state it reads from this class belongs to the most recent call.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using CalveLix.Shared.Forms.Components.Alerts.Views;

namespace CalveLix.Shared.Forms.Components.Alerts
{
    public static class Alert
    {
        public static string Title { get; set; }
        public static string Message { get; set; }
        public static bool IsConfirmAlert { get; set; }
        public static bool IsEditAlert { get; set; }
        public static string ConfirmText { get; set; }
        public static string NoText { get; set; }
        public static bool IsDismiss { get; set; }
        /// <summary>
        /// Can be null, which is the default in ShowAlertAsync.
        /// </summary>
        public static Action<object> OnTapAction { get;  set; }

        /// <summary>
        /// Plain single-button alert: both alert flags are cleared and NoText is set empty.
        /// </summary>
        public static async Task ShowAlertAsync (string title, string message, string buttonText = "OK", Action<object> action = null, bool isDismiss = true)
        {
            Alert.Title = title;
            Alert.Message = message;
            IsConfirmAlert = false;
            ConfirmText = buttonText;
            IsEditAlert = false;
            NoText = string.Empty;
            OnTapAction = action;
            IsDismiss = isDismiss;
            await PopupNavigation.Instance
               .PushAsync(new AlertPopup(), true);
        }

        /// <summary>
        /// The parameters are stored in crossed order: button2 becomes ConfirmText and button1
        /// becomes NoText. Dismissal is always off here.
        /// </summary>
        public static async Task ShowEditAlertAsync(string title, string message,  Action<object> action, string button2 = "EDIT", string button1 = "VIEW")
        {
            Alert.Title = title;
            Alert.Message = message;
            IsConfirmAlert = true;
            ConfirmText = button2;
            IsEditAlert = true;
            OnTapAction = action;
            NoText = button1;
            IsDismiss = false;
            await PopupNavigation.Instance
               .PushAsync(new AlertPopup(), true);
        }

        /// <summary>
        /// Unlike ShowAlertAsync, dismissal defaults to off. ButtonText1 becomes ConfirmText and
        /// ButtonText2 becomes NoText.
        /// </summary>
        public static async Task ShowConfirmationAlertAsync(string title, string message, Action<object> action, bool isDismiss = false, string ButtonText1 = "YES", string ButtonText2 = "NO")
        {
            Alert.Title = title;
            Alert.Message = message;
            IsConfirmAlert = true;
            ConfirmText = ButtonText1;
            IsEditAlert = false;
            OnTapAction = action;
            NoText = ButtonText2;
            IsDismiss = isDismiss;
            await PopupNavigation.Instance
               .PushAsync(new AlertPopup(), true);
        }
    }
}
