/*
 * Popup page that loads its XAML layout on construction and logs any load failure through a
 * dependency-service logger instead of letting it propagate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

using CalveLix.Shared.Forms.Interfaces;

namespace Manager.Views.Popups {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationAlertPopup : Rg.Plugins.Popup.Pages.PopupPage {

		#region Constructors
		public NotificationAlertPopup() {

            try {
                InitializeComponent();
            } catch (Exception ex) {
                // Not rethrown, so the popup is still created, possibly without its XAML content.
                DependencyService.Get<ILoggerException>().LogErrors("NotificationAlertPopup", "NotificationAlertPopup", ex.Message, ex, ex.StackTrace, false, true);
            }
        }
        #endregion
    }
}
