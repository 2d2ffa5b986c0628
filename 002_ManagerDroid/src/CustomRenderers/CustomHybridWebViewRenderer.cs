/*
 * Connects a CustomHybridWebView to the Android web view. When an element is attached, it installs
 * a web client with the combined script, registers a JsBridge under "jsBridge" and subscribes to
 * back requests. When an element is detached, it removes the bridge and calls Cleanup.
 */
using Android.Content;
using CalveLix.Shared.Forms.CustomClasses;
using Manager.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomHybridWebView), typeof(CustomHybridWebViewRenderer))]
namespace Manager.Droid.CustomRenderers
{
    public class CustomHybridWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// The name "jsBridge" must match the name registered and removed in OnElementChanged, or
        /// the page's calls will have no target.
        /// </summary>
        const string JavascriptAdapterFunctionScript = "function externalJavascriptAdapter(data){jsBridge.invokeAction(data);}";
        Context _context;
        public CustomHybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {

                Control.RemoveJavascriptInterface("jsBridge");
                ((CustomHybridWebView)e.OldElement).Cleanup();
            }
            if (e.NewElement != null)
            {
                var customHybridWebView = e.NewElement as CustomHybridWebView;

                // The element's script and the adapter are joined after the "javascript: " prefix.
                Control.SetWebViewClient(new JavascriptWebViewClient("javascript: " + customHybridWebView.JavaScript + JavascriptAdapterFunctionScript));
                Control.AddJavascriptInterface(new JsBridge(this), "jsBridge");
                customHybridWebView.GoBackEventListener += (sender, args) =>
                {
                    customHybridWebView.CanGoBack = Control.CanGoBack();
                    Control.GoBack();
                };

            }
        }
    }
}
