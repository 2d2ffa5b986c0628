/*
 * The object the page's script calls as "jsBridge": invokeAction hands the data to the renderer's
 * CustomHybridWebView.
 */
using System;
using Android.Webkit;
using CalveLix.Shared.Forms.CustomClasses;
using Java.Interop;

namespace Manager.Droid.CustomRenderers
{
    public class JsBridge : Java.Lang.Object
    {
        readonly WeakReference<CustomHybridWebViewRenderer> _renderer;

        public JsBridge(CustomHybridWebViewRenderer renderer)
        {
            _renderer = new WeakReference<CustomHybridWebViewRenderer>(renderer);
        }

        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            if (_renderer.TryGetTarget(out var renderer) && renderer.Element is CustomHybridWebView webView)
                webView.InvokeAction(data);
        }
    }
}
