/*
 * A web view that passes string data from page script to one registered callback and lets the host
 * ask whether back navigation is possible. RegisterAction replaces any earlier callback, Cleanup
 * drops it, and InvokeAction ignores calls that arrive with no callback or with null data. GoBack
 * raises GoBackEventListener so that subscribers can set CanGoBack, then returns that flag.
 */
using System;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.CustomClasses
{
    public class CustomHybridWebView : WebView
    {
        public static readonly BindableProperty JavaScriptProperty =
            BindableProperty.Create(nameof(JavaScript), typeof(string), typeof(CustomHybridWebView), string.Empty, BindingMode.OneWay);

        public event EventHandler<EventArgs> GoBackEventListener;

        public bool CanGoBack { get; set; }

        public string JavaScript
        {
            get => (string)GetValue(JavaScriptProperty);
            set => SetValue(JavaScriptProperty, value);
        }

        private Action<string> action;

        public void RegisterAction(Action<string> callback)
        {
            this.action = callback;
        }

        public void Cleanup()
        {
            this.action = null;
        }

        public void InvokeAction(string data)
        {
            if (this.action == null || data == null)
            {
                return;
            }
            this.action(data);
        }

        public bool GoBack()
        {
            GoBackEventListener?.Invoke(this, EventArgs.Empty);
            return CanGoBack;
        }
    }
}
