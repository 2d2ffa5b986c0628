// Test helpers: the backend stand-in on a free 127.0.0.1 port, and the app started through its launcher.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android;
using Manager.Droid;
using Manager.Droid.DependancyClasses;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
    public static class AppHost
    {
        public const string Email = "anna.hughes@example.com", Password = "Train#2024";
        public static readonly string Root = TestSupport.BackendServer.Root;
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "manager-tests-" + Environment.ProcessId);
        static Process _server;
        public static string Url { get; private set; }
        /// <summary>The app's log file for today.</summary>
        public static string LogFile => Path.Combine(DataDir, "external", "Logs", DateTime.Now.ToString("yyyyMMdd") + ".log");

        // The tests block while the app works; pool threads to spare let the app's background work (the start-up sync) begin at once, as on a device.
        static AppHost() => System.Threading.ThreadPool.SetMinThreads(16, 16);

        /// <summary>Starts a fresh backend stand-in (its seed state anew) and points the app's setting at it.</summary>
        public static void StartServer()
        {
            StopServer();
            _server = TestSupport.BackendServer.Start(out var url);
            Url = url;
            Environment.SetEnvironmentVariable("MANAGER_SERVER_URL", Url);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
        }

        public static void StopServer()
        {
            if (_server != null && !_server.HasExited) _server.Kill(true);
            _server = null;
        }

        /// <summary>What the server recorded (tokens, traces, logoffs, resets).</summary>
        public static JObject ServerState() => JObject.Parse(new HttpClient().GetStringAsync(Url + "_state").Result);

        /// <summary>Starts the app through the launcher with no stored user (the app's own clear-down resets an earlier run), optionally signing in.</summary>
        public static void Start(bool signIn = false, IDictionary<string, string> extras = null)
        {
            if (Url == null) StartServer();
            Environment.SetEnvironmentVariable("ANDROID_FILES_DIR", DataDir);
            Xamarin.Essentials.Connectivity.AirplaneMode = false;
            if (Initialization.IsInitialized)
                Initialization.Instance.ClearDownAsync().Wait();
            Launcher.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            Launcher.Toasts.Clear();
            Launcher.Errors.Clear();
            Launcher.Start(typeof(MainActivity).Assembly, extras);
            Launcher.WaitIdle();
            if (signIn) SignIn(Email, Password);
        }

        public static void SignIn(string email, string password)
        {
            Launcher.Type("Username", email);
            Launcher.Type("Password", password);
            Launcher.Tap("SIGN IN");
            Launcher.WaitIdle();
        }

        /// <summary>Waits until the page on top is of type T.</summary>
        public static T WaitPage<T>(int timeoutMs = 20000) where T : Page
        {
            Launcher.WaitFor(() => Launcher.CurrentPage is T, timeoutMs);
            Assert.IsType<T>(Launcher.CurrentPage);
            return (T)Launcher.CurrentPage;
        }

        /// <summary>Runs the README's start command (the launcher as its own process) on the given data folder and returns what it printed after a while.</summary>
        public static List<string> RunLauncher(string dataDir, Func<List<string>, bool> until, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            psi.ArgumentList.Add(Path.Combine(Root, "stubs/Android/Launcher/bin", TestSupport.BackendServer.Config, "net10.0/Launcher.dll"));
            foreach (var a in args) psi.ArgumentList.Add(a);
            psi.Environment["ANDROID_FILES_DIR"] = dataDir;
            psi.Environment["MANAGER_SERVER_URL"] = Url;
            var lines = new List<string>();
            using (var p = Process.Start(psi))
            {
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
                p.BeginOutputReadLine();
                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 30000 && !until(Snapshot(lines))) System.Threading.Thread.Sleep(100);
                p.Kill(true);
            }
            return Snapshot(lines);
        }

        static List<string> Snapshot(List<string> lines) { lock (lines) return lines.ToList(); }
    }
}
