// Stands in for Android's web view (pages fetched over HTTP, JavaScript interfaces called by tests) and the Xamarin.Forms Android WebViewRenderer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Android.Content;
using Xamarin.Forms;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebView : Android.Views.View
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> _history = new List<string>();
        WebViewClient _client = new WebViewClient();

        public WebView(Context context) { }
        public string Url { get; private set; }
        /// <summary>The loaded page's HTML (the server's answer, error pages included).</summary>
        public string Html { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { lock (_interfaces) _interfaces[interfaceName] = obj; }
        public void RemoveJavascriptInterface(string interfaceName) { lock (_interfaces) _interfaces.Remove(interfaceName); }
        public bool CanGoBack() => _history.Count > 1;
        public void GoBack() { if (!CanGoBack()) return; _history.RemoveAt(_history.Count - 1); Load(_history[_history.Count - 1], null, false); }
        public void LoadUrl(string url) => Load(url, null, true);
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(baseUrl ?? "about:blank", data, true);
        /// <summary>
        /// Android runs the script in the page and passes its result to resultCallback; this stub
        /// runs nothing and never calls the callback.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) { }

        /// <summary>
        /// Unlike Android, no page is rendered and no script runs: the text is fetched over HTTP
        /// unless it was given, and a fetch that throws leaves the exception message as Html before
        /// OnPageFinished is called.
        /// </summary>
        void Load(string url, string html, bool addToHistory)
        {
            if (addToHistory) _history.Add(url);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try { html = html ?? await (await Http.GetAsync(url)).Content.ReadAsStringAsync(); }
                catch (Exception e) { html = e.Message; }
                Url = url;
                Html = html;
                _client.OnPageFinished(this, url);
            });
        }

        /// <summary>Does what the page's script does when it calls window.name.method(args): calls the exported method on this thread.</summary>
        public object InvokeJavascriptInterface(string interfaceName, string method, params object[] args)
        {
            Java.Lang.Object target;
            lock (_interfaces) target = _interfaces[interfaceName];
            var m = target.GetType().GetMethods().First(x => x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && (x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? x.Name) == method);
            return m.Invoke(target, args);
        }
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type element, Type renderer) { Element = element; Renderer = renderer; }
        public Type Element { get; }
        public Type Renderer { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        readonly Context _context;
        public WebViewRenderer(Context context) { _context = context; }
        public global::Android.Webkit.WebView Control { get; private set; }
        public WebView Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, Element));
            if (Element != null) Load();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (e.OldElement != null) e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            if (e.NewElement == null) return;
            // The Xamarin.Forms renderer also enables JavaScript and installs its own
            // WebViewClient on the new control; this stub only creates the control.
            Control = Control ?? new global::Android.Webkit.WebView(_context);
            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName) Load();
        }

        void Load()
        {
            if (Element.Source is UrlWebViewSource url) Control.LoadUrl(url.Url);
            else if (Element.Source is HtmlWebViewSource html) Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
        }
    }
}
