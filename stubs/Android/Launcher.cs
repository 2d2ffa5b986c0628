// Stands in for Android's launcher and the Xamarin.Forms Android renderers' page lifecycle; also the helpers tests drive the app with.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Content;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FormsApplication = Xamarin.Forms.Application;

namespace Android
{
    public static class Launcher
    {
        public static List<string> Toasts { get; } = new List<string>();
        /// <summary>Exceptions that reached the UI thread's loop (on a device: a crash).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static Android.App.Activity Activity { get; private set; }

        static readonly HashSet<Page> Appeared = new HashSet<Page>();
        static readonly ConditionalWeakTable<Element, object> Watched = new ConditionalWeakTable<Element, object>();
        static readonly Dictionary<VisualElement, IVisualElementRenderer> Renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        static readonly Lazy<Dictionary<Type, Type>> RendererTypes = new Lazy<Dictionary<Type, Type>>(() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).GroupBy(a => a.Element).ToDictionary(g => g.Key, g => g.Last().Renderer));
        static int _requests;
        static bool _popupsWatched;

        // Counts HTTP requests in flight, so WaitIdle also waits for the app's calls to the server.
        static Launcher() => DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref _requests);
                    else if (e.Key.EndsWith("HttpRequestOut.Stop")) Interlocked.Decrement(ref _requests);
                }));
        }));

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;
            public Observer(Action<T> next) { _next = next; }
            public void OnNext(T value) => _next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        /// <summary>Starts the activity marked MainLauncher in the head, with the given intent extras (a push notification's data).</summary>
        public static Android.App.Activity Start(Assembly head, IDictionary<string, string> extras = null)
        {
            var type = head.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent();
            foreach (var kv in extras ?? new Dictionary<string, string>()) intent.PutExtra(kv.Key, kv.Value);
            // Start blocks until OnCreate, OnStart and OnResume have returned on the UI thread,
            // whereas on Android the launch happens later and the caller does not wait for it.
            Run(() =>
            {
                Activity = (Android.App.Activity)Activator.CreateInstance(type);
                Activity.Intent = intent;
                // Sets the app-wide context to the activity itself, unlike Android, where
                // Application.Context is the Application object and outlives any one activity.
                Android.App.Application.Context = Activity;
                Activity.Launch(null);
            });
            return Activity;
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action) => MainThread.Instance.Send(_ => action(), null);
        public static T Run<T>(Func<T> func) { T result = default; Run(() => { result = func(); }); return result; }

        /// <summary>Waits until the UI thread has no queued work and no running async void method, and no HTTP request is out, for a moment.</summary>
        public static bool WaitIdle(int timeoutMs = 20000) => Wait(() => MainThread.Instance.Idle && Volatile.Read(ref _requests) == 0, timeoutMs, 5);

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 20000) => Wait(() => Run(condition), timeoutMs, 1);

        static bool Wait(Func<bool> check, int timeoutMs, int times)
        {
            var watch = Stopwatch.StartNew();
            for (int seen = 0; watch.ElapsedMilliseconds < timeoutMs; Thread.Sleep(20))
                if (!check()) seen = 0; else if (++seen >= times) return true;
            return false;
        }

        public static Page MainPage => Run(() => FormsApplication.Current?.MainPage);
        public static IReadOnlyList<Page> ModalStack => Run(() => FormsApplication.Current.NavigationProxy.ModalStack.ToList());
        public static IReadOnlyList<PopupPage> PopupStack => Run(() => PopupNavigation.Instance.PopupStack.ToList());
        /// <summary>The page on top: the last popup, else the last modal page, else MainPage's flyout detail / navigation top.</summary>
        public static Page CurrentPage => Run(() => (Page)PopupStack.LastOrDefault() ?? ModalStack.LastOrDefault() ?? Visible(MainPage));
        static Page Visible(Page p) => p is FlyoutPage f ? Visible(f.Detail) : p is NavigationPage n ? Visible(n.CurrentPage) : p;

        /// <summary>The web view control a renderer drives on the page under any popups.</summary>
        public static Android.Webkit.WebView WebView => Run(() => Renderers.Where(r => Tree(ModalStack.LastOrDefault() ?? Visible(MainPage)).Contains(r.Key))
            .Select(r => (r.Value as WebViewRenderer)?.Control).FirstOrDefault(c => c != null));

        /// <summary>Finds a visible element of the top layer (popup, modal page or main page) by AutomationId, x:Name, text, placeholder or image file.</summary>
        public static Element Find(string key) => Run(() =>
            Tree((Page)PopupStack.LastOrDefault() ?? ModalStack.LastOrDefault() ?? MainPage).FirstOrDefault(e => new[]
            {
                e.AutomationId, e.StyleId, (e as Label)?.Text, (e as Label)?.FormattedText?.ToString(), (e as Button)?.Text, (e as MenuItem)?.Text,
                (e as Span)?.Text, (e as InputView)?.Text, (e as Entry)?.Placeholder, (e as SearchBar)?.Placeholder, ((e as Image)?.Source as FileImageSource)?.File,
                ((e as MenuItem)?.IconImageSource as FileImageSource)?.File,
            }.Contains(key)));

        static IEnumerable<Element> Tree(Element e)
        {
            if (e == null || e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            IEnumerable<Element> children = e is NavigationPage n ? new[] { n.CurrentPage } : ((IElementController)e).LogicalChildren;
            if (e is ListView list) children = children.Concat(list.TemplatedItems);
            if (e is Label label && label.FormattedText != null) children = children.Concat(label.FormattedText.Spans);
            if (e is Page page) children = children.Concat(page.ToolbarItems);
            foreach (var child in children.Distinct().ToList())
                foreach (var d in Tree(child)) yield return d;
        }

        /// <summary>Taps the element: the first button, search bar, menu item or view with a tap gesture at it or above it.</summary>
        public static void Tap(string key) => Tap(Find(key) ?? throw new ArgumentException("Not on screen: " + key));

        public static void Tap(Element element) => Run(() =>
        {
            for (var e = element; e != null; e = e.Parent)
            {
                var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                // A Button gets only its Clicked event here; unlike a real touch on Android, no
                // Pressed or Released events are raised first.
                if (e is Button b) b.SendClicked();
                else if (e is SearchBar s) s.OnSearchButtonPressed();
                else if (e is MenuItem m) ((IMenuItemController)m).Activate();
                else if (taps?.Count > 0) taps.ForEach(t => t.SendTapped((View)e));
                else continue;
                return;
            }
            throw new ArgumentException("Nothing to tap at " + element);
        });

        /// <summary>Types text into an entry or search bar, with the soft keyboard up.</summary>
        public static void Type(string key, string text) => Run(() =>
        {
            ((InputView)(Find(key) ?? throw new ArgumentException("Not on screen: " + key))).Text = text;
            ((Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService)).IsAcceptingText = true;
        });

        /// <summary>Presses the back button; false when the activity finished.</summary>
        public static bool Back() => Run(() =>
        {
            var app = FormsApplication.Current;
            if (PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupPage popup)
            {
                if (!popup.SendBackButtonPressed()) PopupNavigation.Instance.PopAsync();
            }
            else if (app.NavigationProxy.ModalStack.LastOrDefault() is Page modal)
            {
                if (!modal.SendBackButtonPressed()) app.NavigationProxy.PopModalAsync();
            }
            else if (!app.MainPage.SendBackButtonPressed())
            {
                Activity.Finish();
                return false;
            }
            return true;
        });

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }

        internal static void Crash(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Print("crash: " + e);
        }

        // What the renderers do: send Appearing/Disappearing as pages come and go, and give each view that has an exported renderer one.
        internal static void Attach(FormsApplication app)
        {
            // Renderers are created only when a page appears, and only for views whose type or a
            // base type has a renderer exported in a loaded assembly. The Xamarin.Forms Android
            // platform, by contrast, gives every view a native renderer.
            app.PageAppearing += (s, page) => { Print("page: " + page.GetType().Name); CreateRenderers(page); };
            // As the platform's new navigation model on a new main page: modal pages over the old one go with it.
            app.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(app.MainPage)) { var modals = (List<Page>)app.NavigationProxy.ModalStack; modals.ForEach(Remove); modals.Clear(); Remove(app.MainPage); } };
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(app.MainPage)) Show(app.MainPage); };
            app.ModalPushing += (s, e) => Hide(app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage);
            app.ModalPushed += (s, e) => Show(e.Modal);
            app.ModalPopped += (s, e) => { Remove(e.Modal); Show(app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage); };
            if (!_popupsWatched)
            {
                _popupsWatched = true;
                PopupNavigation.Instance.Changed += (popup, pushed) => Device.BeginInvokeOnMainThread(() => { if (pushed) Show(popup); else Remove(popup); });
            }
            Device.BeginInvokeOnMainThread(() => Show(app.MainPage));
        }

        static void Show(Page page)
        {
            if (page == null) return;
            Watch(page);
            Appeared.Add(page);
            page.SendAppearing();
            if (page is FlyoutPage f) { Show(f.Flyout); Show(f.Detail); }
            if (page is NavigationPage n) Show(n.CurrentPage);
        }

        static void Hide(Page page)
        {
            if (page == null || !Appeared.Remove(page)) return;
            if (page is FlyoutPage f) { Hide(f.Flyout); Hide(f.Detail); }
            if (page is NavigationPage n) Hide(n.CurrentPage);
            page.SendDisappearing();
        }

        static void Remove(Page page)
        {
            Hide(page);
            // Renderers of the removed page, and of every page in a removed navigation stack, only
            // have their element cleared, whereas the platform also disposes them.
            foreach (var view in Tree(page).OfType<VisualElement>().Concat(page is NavigationPage n ? n.Navigation.NavigationStack.SelectMany(Tree).OfType<VisualElement>() : new VisualElement[0]).ToList())
                if (Renderers.Remove(view, out var renderer)) renderer.SetElement(null);
        }

        static void Watch(Page page)
        {
            if (Watched.TryGetValue(page, out _)) return;
            Watched.Add(page, null);
            if (page is NavigationPage n)
            {
                n.Pushed += (s, e) =>
                {
                    if (!Appeared.Contains(n)) return;
                    var stack = n.Navigation.NavigationStack;
                    if (stack.Count > 1) Hide(stack[stack.Count - 2]);
                    Show(e.Page);
                };
                n.Popped += (s, e) => { Remove(e.Page); if (Appeared.Contains(n)) Show(n.CurrentPage); };
                n.PoppedToRoot += (s, e) => { foreach (var p in ((PoppedToRootEventArgs)e).PoppedPages) Remove(p); if (Appeared.Contains(n)) Show(n.CurrentPage); };
            }
            if (page is FlyoutPage f)
            {
                f.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(f.Detail)) Remove(f.Detail); };
                f.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(f.Detail) && Appeared.Contains(f)) Show(f.Detail); };
            }
        }

        static void CreateRenderers(Page page)
        {
            foreach (var view in Tree(page).OfType<View>().Where(v => !Renderers.ContainsKey(v)).ToList())
            {
                Type rendererType = null;
                for (var t = view.GetType(); t != null && rendererType == null; t = t.BaseType) RendererTypes.Value.TryGetValue(t, out rendererType);
                if (rendererType == null) continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, Xamarin.Forms.Forms.Context);
                Renderers[view] = renderer;
                renderer.SetElement(view);
            }
        }
    }
}
