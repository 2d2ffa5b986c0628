// Stands in for Android's launcher: starts the installed head's main-launcher activity with intent extras given as key=value arguments, and keeps the UI thread running.
using System.Linq;
using System.Reflection;
using System.Threading;

Android.Launcher.Start(Assembly.Load("ManagerDroid"), args.Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
Thread.Sleep(Timeout.Infinite);
