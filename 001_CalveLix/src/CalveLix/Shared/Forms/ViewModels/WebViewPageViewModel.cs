/*
 * Backs the page that hosts a web view and holds its title, its source and whether an exit panel
 * is shown. Other code drives it through two static actions: WebDataLoadAction sets the title and
 * source, and ExitAction toggles the panel. Each new instance replaces the handlers that earlier
 * instances registered, so only the newest view model responds. The menu command flips the panel,
 * while a tap on the main grid can only close it.
 */
using CalveLix.Shared.Forms.CustomClasses;
using CalveLix.Shared.Forms.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class WebViewPageViewModel : BaseViewModel
    {
        public WebViewPageViewModel()
        {
            MenuCommand = new Command(MenuClick);
            MainGridCommand = new Command(OnMainGridClick);
            if (WebDataLoadAction != null)
            {
                WebDataLoadAction = null;
            }
            WebDataLoadAction += GetWebSource;

            if (ExitAction != null)
            {
                ExitAction = null;
            }
            ExitAction += ExitVisibility;
        }


        /// <summary>
        /// Passing true toggles the exit panel; passing false does nothing.
        /// </summary>
        public static Action<bool> ExitAction { get; set; }
        public ICommand MenuCommand { get; set; }
        public ICommand MainGridCommand { get; set; }
        public static Action<string, WebViewSource> WebDataLoadAction { get; set; }


        private bool _isExitVisible;
        public bool IsExitVisible
        {
            get => _isExitVisible;
            set
            {
                if (_isExitVisible != value)
                {
                    _isExitVisible = value;
                    OnPropertyChanged("IsExitVisible");
                }
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        private WebViewSource _webSource;
        public WebViewSource WebSource
        {
            get => _webSource;
            set
            {
                if (_webSource != value)
                {
                    _webSource = value;
                    OnPropertyChanged("WebSource");
                }
            }
        }


        /// <summary>
        /// Example: with the panel hidden, ExitVisibility(true) shows it, and a second call hides
        /// it again.
        /// </summary>
        private void ExitVisibility(bool isExit)
        {
            if (isExit)
            {
                IsExitVisible = !IsExitVisible;
            }
        }

        private void OnMainGridClick(object obj)
        {
            try
            {
                // Passing the current visibility means the call toggles only when the panel is
                // shown, so a grid tap hides an open panel and leaves a closed one closed.
                ExitVisibility(IsExitVisible);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPageViewModel", "OnMainGridClick",
                    ex.Message, ex, ex.StackTrace);
            }
        }

        private void MenuClick(object obj)
        {
            try
            {
                IsExitVisible = !IsExitVisible;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPageViewModel", "MenuClick",
                    ex.Message, ex, ex.StackTrace);
            }
        }

        /// <summary>
        /// Each setter raises its change event only if the value differs, so loading the same
        /// source object again does not notify the view.
        /// </summary>
        private async void GetWebSource(string pageTitle, WebViewSource webViewSource)
        {
            try
            {
                Title = pageTitle;
                WebSource = webViewSource;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("WebViewPageViewModel", "GetWebSource",
                    ex.Message, ex, ex.StackTrace);
            }

        }
    }
}
