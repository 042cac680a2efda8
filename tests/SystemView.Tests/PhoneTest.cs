using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using WebServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SystemView.Tests
{
    /// <summary>
    /// Runs the app through the phone, as the start command does, with the web stand-in on
    /// 127.0.0.1 and http_proxy pointing at it. Each test starts with an empty isolated store.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected static readonly WebServer Web = new WebServer(0);
        protected static readonly string ProxyAddress = "http://127.0.0.1:" + Web.Port;
        protected PhoneHost.Phone Phone;
        protected string Screen;

        static PhoneTest()
        {
            Environment.SetEnvironmentVariable("http_proxy", ProxyAddress);
            // Each launch parks a pool thread for 5 s in the app's storage cleanup; the timers,
            // web replies and the web stand-in must not wait for the pool to grow.
            ThreadPool.SetMinThreads(64, 64);
        }

        protected PhoneTest()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in store.GetFileNames("*"))
                    store.DeleteFile(file);
        }

        /// <summary>The default device profile with the given "Key=Value" lines in place of its own ("Key=" drops the key).</summary>
        protected static string Profile(params string[] edits)
        {
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "device.profile")).ToList();
            foreach (string edit in edits)
            {
                string key = edit.Substring(0, edit.IndexOf('=') + 1);
                lines.RemoveAll(l => l.StartsWith(key, StringComparison.Ordinal));
                if (edit.Length > key.Length)
                    lines.Add(edit);
            }
            string path = Path.Combine(Path.GetTempPath(), "systemview-" + Guid.NewGuid().ToString("N") + ".profile");
            File.WriteAllLines(path, lines.Select(l => l.StartsWith("MediaFolder=", StringComparison.Ordinal) && !Path.IsPathRooted(l.Substring(12)) ? "MediaFolder=" + Path.Combine(AppContext.BaseDirectory, l.Substring(12)) : l));
            return path;
        }

        protected string Start(params string[] profileEdits)
        {
            Phone = new PhoneHost.Phone(Profile(profileEdits));
            return Screen = Phone.Start();
        }

        /// <summary>Runs each line through the phone and returns the last answer.</summary>
        protected string Do(params string[] lines)
        {
            foreach (string line in lines)
                Screen = Phone.Do(line);
            return Screen;
        }

        /// <summary>The screen line of the list item whose first text is name.</summary>
        protected static string Item(string screen, string name)
        {
            return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith("- " + name + " |", StringComparison.Ordinal));
        }

        protected static bool StoreHas(string file)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(file);
        }

        /// <summary>
        /// Runs the phone as its own process (the app's static state is new in each), with its
        /// own isolated store under dataHome; the typed lines go to its standard input.
        /// </summary>
        protected static string RunPhoneProcess(string profile, string dataHome, bool web, params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll") + "\" \"" + profile + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["XDG_DATA_HOME"] = dataHome;
            start.Environment["http_proxy"] = web ? ProxyAddress : "http://127.0.0.1:9";
            using (Process process = Process.Start(start))
            {
                foreach (string line in lines)
                    process.StandardInput.WriteLine(line);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            if (Phone != null)
                Phone.Close();
        }
    }
}
