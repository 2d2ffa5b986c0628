/*
 * Hosts a web view that receives JSON messages from page JavaScript, hides a loading overlay on
 * the first message, and routes back and exit gestures through a confirmation alert. Two message
 * types are handled here and every other message goes to JavascriptAdapter. A back press closes
 * any open popups, then steps back through web history, and asks to leave only when no history
 * remains. The alert's answer returns through the static BackAction, which Confirmation handles by
 * popping the page and reporting the choice through the static ExitAction. Because these hooks and
 * the active flag are static, the page constructed most recently owns them.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using CalveLix.Shared.Forms.Components.Alerts;
using CalveLix.Shared.Forms.CustomClasses;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models.Manager.JavaScript;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion Using Directives

namespace CalveLix.Shared.Forms.Components.WebView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        #region Fields

        /// <summary>
        /// Callback handed to the confirmation alert; the constructor rebinds it to this instance's
        /// Confirmation.
        /// </summary>
        public static Action<object> BackAction { get; set; }
        public static bool IsShowLoading { get; set; }

        public static System.Action<bool> ExitAction { get; set; }
        /// <summary>
        /// Set in OnAppearing and cleared in OnDisappearing, so ShowCloseConfirmationAlert can
        /// choose between prompting and reporting exit directly; shared by all instances.
        /// </summary>
        private static bool _isWebViewActive;

        /// <summary>
        /// True until the first JavaScript message arrives, so the overlay is hidden at most once
        /// per page instance.
        /// </summary>
        private bool _isLoading = true;

        #endregion


        #region ConstructorMethods

        public WebViewPage()
        {
            try
            {
                InitializeComponent();

                // Clearing before subscribing keeps one handler; otherwise each new page would add
                // another Confirmation and a single answer would run several pops.
                if (BackAction != null) { BackAction = null; }
                BackAction += Confirmation;

                webViewSource.RegisterAction(DisplayDataFromJavascript);

                if (IsShowLoading)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The overlay is shown on the main thread after a 500 ms delay.
                        await Task.Delay(500);
                        DependencyService.Get<ILoading>().ShowLoadingPage();
                    });
                }
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "WebViewPage", exception.Message, exception, exception.StackTrace);

            }
        }

        protected override void OnAppearing()
        {
            _isWebViewActive = true;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _isWebViewActive = false;
            base.OnDisappearing();
        }

        #endregion ConstructorMethods


        #region Methods

        private void DisplayDataFromJavascript(string data)
        {
            try
            {
                // Any first message, of any type, counts as the page having loaded.
                if (_isLoading)
                {
                    _isLoading = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<ILoading>().HideLoadingPage();
                    });
                }

                // Deserialized into the base model only to read Functiontype; the raw string is
                // passed on unchanged.
                var jsonValue = JsonConvert.DeserializeObject<JavascriptDataModelBase>(data);
                if (((JavascriptFunctionalTypes)jsonValue.Functiontype) == JavascriptFunctionalTypes.Ignore)
                {
                    return;
                }
                else if (((JavascriptFunctionalTypes)jsonValue.Functiontype) == JavascriptFunctionalTypes.WebPageEventTriggered)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // gridExit is read inside the main-thread callback because it is a view
                        // property.
                        if (gridExit.IsVisible)
                        {
                            WebViewPageViewModel.ExitAction(true);
                        }
                    });

                    return;
                }

                JavascriptAdapter.DataFromJavascript(data);
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "DisplayDataFromJavascript", exception.Message, exception, exception.StackTrace);

            }
        }

        public void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                OnBackButtonPressed();
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "OnTapGestureRecognizerTapped", exception.Message, exception, exception.StackTrace);

            }
        }

        public void OnExitButtonTapped(object sender, EventArgs args)
        {
            try
            {
                // The view model is notified only while the exit grid is showing, but the alert is
                // shown either way.
                if (gridExit.IsVisible)
                {
                    WebViewPageViewModel.ExitAction(true);
                }

                ShowCloseConfirmationAlert();
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "OnExitButtonTapped", exception.Message, exception, exception.StackTrace);

            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                }

                // GoBack returns false when there is no web history left, so the user is asked
                // whether to leave instead.
                if (webViewSource.GoBack() == false)
                {
                    ShowCloseConfirmationAlert();
                }

                // Returning true marks the back press as handled, so the system never pops the
                // page; leaving happens only through Confirmation.
                return true;
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "OnBackButtonPressed", exception.Message, exception, exception.StackTrace);
                return true;
            }
        }

        public async static void ShowCloseConfirmationAlert()
        {
            if (_isWebViewActive)
            {
                // The alert hands the user's answer to BackAction, which is the latest page's
                // Confirmation.
                await Alert.ShowConfirmationAlertAsync("Exit", "Do you want to leave the Page?", BackAction);
            }
            else
            {
                // When no page is on screen, exit is reported as confirmed without asking.
                ExitAction?.Invoke(true);
            }
        }

        private void Confirmation(object obj)
        {
            try
            {
                // A non-bool argument throws an InvalidCastException, which the catch block logs.
                if ((bool)obj)
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                    }

                    DependencyService.Get<IMenuNavigation>().StartAct(ActivityList.Pop);

                    ExitAction?.Invoke(true);
                }
                else
                {
                    // A declined alert reports false and leaves the page in place.
                    ExitAction?.Invoke(false);
                }
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPage", "Confirmation", exception.Message, exception, exception.StackTrace);

            }
        }

        #endregion
    }
}
