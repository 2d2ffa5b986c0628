// Stands in for Android: activity, context, bundle, intent, assets, files dirs, build, toast, dialog, notifications, keyboard.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.Lang { public class Object { } }

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v : null;
        public ICollection<string> KeySet() => _values.Keys;
    }

    public static class Environment { public const string DirectoryDownloads = "Download"; }

    public static class Build
    {
        /// <summary>
        /// Reads the host's DMI vendor and product files and falls back to "Generic" and the
        /// machine name, whereas Android takes these values from the device's build properties.
        /// </summary>
        static string Dmi(string name) { try { return System.IO.File.ReadAllText("/sys/devices/virtual/dmi/id/" + name).Trim(); } catch { return null; } }
        public static string Manufacturer => Dmi("sys_vendor") ?? "Generic";
        public static string Model => Dmi("product_name") ?? System.Environment.MachineName;
    }
}

namespace Android.Content
{
    using Android.Content.Res;

    public class Context
    {
        public const string InputMethodService = "input_method", NotificationService = "notification";
        /// <summary>Root of the app's storage; tests may set it, else ANDROID_FILES_DIR or a temp folder.</summary>
        public static string DataRoot { get; set; } = System.Environment.GetEnvironmentVariable("ANDROID_FILES_DIR") ?? Path.Combine(Path.GetTempPath(), "android-files");
        static readonly Dictionary<string, object> Services = new Dictionary<string, object>
        { [InputMethodService] = new Android.Views.InputMethods.InputMethodManager(), [NotificationService] = new Android.App.NotificationManager() };

        /// <summary>
        /// Opens files from an Assets folder beside the assembly of the context's own type, whereas
        /// Android reads assets packed into the APK.
        /// </summary>
        public AssetManager Assets => new AssetManager(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Assets"));
        public Java.IO.File FilesDir => Dir("files");
        public Java.IO.File GetExternalFilesDir(string type) => Dir(Path.Combine("external", type ?? ""));
        /// <summary>
        /// An unknown service name throws KeyNotFoundException in this stub, unlike Android, which
        /// returns null.
        /// </summary>
        public object GetSystemService(string name) => Services[name];
        static Java.IO.File Dir(string sub) => new Java.IO.File(Directory.CreateDirectory(Path.Combine(DataRoot, sub)).FullName);
    }

    public class Intent
    {
        public Android.OS.Bundle Extras { get; private set; }
        public Intent PutExtra(string name, string value) { (Extras = Extras ?? new Android.OS.Bundle()).PutString(name, value); return this; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        readonly string _dir;
        public AssetManager(string dir) { _dir = dir; }
        public Stream Open(string fileName) => System.IO.File.OpenRead(Path.Combine(_dir, fileName));
    }
}

namespace Android.Views
{
    public class View { public object WindowToken { get; } = new object(); }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None }

    public class InputMethodManager
    {
        /// <summary>True while the soft keyboard is up (typing into an entry raises it).</summary>
        public bool IsAcceptingText { get; set; }
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags) { var was = IsAcceptingText; IsAcceptingText = false; return was; }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast
    {
        public string Text { get; private set; }
        /// <summary>
        /// The context and duration are ignored here. Show records the text in Launcher.Toasts and
        /// prints it instead of drawing anything.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { Text = text };
        public void Show() { lock (Android.Launcher.Toasts) Android.Launcher.Toasts.Add(Text); Android.Launcher.Print("toast: " + Text); }
    }
}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Android.Views.View CurrentFocus { get; } = new Android.Views.View();
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        /// <summary>
        /// Only prints a line; unlike Android, no pause, stop or destroy callbacks run, and the
        /// activity stays in use.
        /// </summary>
        public void Finish() { Android.Launcher.Print("finish: " + GetType().Name); }
        internal void Launch(Android.OS.Bundle state) { OnCreate(state); OnStart(); OnResume(); }
    }

    public class Dialog
    {
        /// <summary>The dialog on screen, if any.</summary>
        public static Dialog Showing { get; private set; }
        public Dialog(Context context) { }
        public object Content { get; private set; }
        public void SetContentView(object view) => Content = view;
        public void Show() { Showing = this; Android.Launcher.Print("dialog: " + Content?.GetType().Name); }
        public void Dismiss() { if (Showing == this) Showing = null; }
    }

    public class Notification
    {
        public string Title { get; private set; }
        public string Text { get; private set; }

        public class Builder
        {
            readonly Notification _n = new Notification();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Notification Build() => _n;
        }
    }

    public class NotificationManager
    {
        /// <summary>The notifications in the status bar, by id.</summary>
        public Dictionary<int, Notification> Active { get; } = new Dictionary<int, Notification>();
        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);
        public void Notify(int id, Notification notification) { lock (Active) Active[id] = notification; Android.Launcher.Print($"notification {id}: {notification.Title}: {notification.Text}"); }
        public void Cancel(int id) { lock (Active) Active.Remove(id); }
        public void CancelAll() { lock (Active) Active.Clear(); }
    }
}
