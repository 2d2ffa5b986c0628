// Test helper of both test projects: the repository's build output, and the backend stand-in on a free 127.0.0.1 port.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace TestSupport
{
    public static class BackendServer
    {
        public static readonly string Root = FindRoot();
        public static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Manager.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>Starts the backend stand-in with its seed state and gives its address (with a trailing slash).</summary>
        public static Process Start(out string url)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            psi.ArgumentList.Add(Path.Combine(Root, "stubs/ManagerServer/bin", Config, "net10.0/ManagerServer.dll"));
            psi.ArgumentList.Add("--urls");
            psi.ArgumentList.Add("http://127.0.0.1:0");
            var server = Process.Start(psi);
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening ")) { }
            if (line == null) throw new Exception("server did not start: " + psi.ArgumentList[0] + " " + server.StandardError.ReadToEnd());
            // Keep both pipes drained so the server never blocks on its own log.
            Task.Run(() => server.StandardOutput.ReadToEnd());
            Task.Run(() => server.StandardError.ReadToEnd());
            url = line.Substring("listening ".Length).Trim() + "/";
            return server;
        }
    }
}
