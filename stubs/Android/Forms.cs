// Stands in for the Xamarin.Forms Android platform: Forms.Init, the one UI thread, the platform services and the activity that hosts an Application.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;

        protected void LoadApplication(Application application)
        {
            _application = application;
            global::Android.Launcher.Attach(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _application?.SendStart();
        }
    }

    /// <summary>The UI thread: one dedicated thread running a work queue; it counts queued work and running async void methods to tell when it is idle.</summary>
    sealed class MainThread : SynchronizationContext
    {
        internal static readonly MainThread Instance = new MainThread();
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        internal readonly Thread Thread;
        int _busy;

        MainThread()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        internal bool Idle => Volatile.Read(ref _busy) == 0;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                // An exception from queued work goes to Launcher.Crash and the loop carries on,
                // unlike Android, where an uncaught exception on the main thread ends the app.
                try { callback(state); }
                catch (Exception e) { global::Android.Launcher.Crash(e); }
                finally { Interlocked.Decrement(ref _busy); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _busy);
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) { d(state); return; }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            error?.Throw();
        }

        public override void OperationStarted() => Interlocked.Increment(ref _busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref _busy);
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        static readonly ConcurrentDictionary<Timer, bool> Timers = new ConcurrentDictionary<Timer, bool>();
        public bool IsInvokeRequired => Thread.CurrentThread != MainThread.Instance.Thread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light, unlike Android, which reports Dark when the system night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => MainThread.Instance.Post(_ => action(), null);
        /// <summary>
        /// Throws here, unlike the platform's ticker, so starting a Xamarin.Forms animation fails.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws NotSupportedException, whereas Xamarin.Forms on Android returns the app's
        /// isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => global::Android.Launcher.Print("open: " + uri);
        public void QuitApplication() => global::Android.Launcher.Print("quit");
        /// <summary>
        /// Every view measures as an empty size, whereas the platform measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14,
        };

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else if (Timers.TryRemove(timer, out bool _)) timer.Dispose();
            }));
            Timers[timer] = true;
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed at a 1080 by 1920 screen with scale 3 (1080 / 3 = 360 wide) whatever the host,
        /// whereas Android reports the device's own metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
