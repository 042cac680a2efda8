// Stand-in for the web services the SystemView app calls: runs the stand-in server until stdin closes.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace WebServices
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8631;
            using (WebServer server = new WebServer(port))
            {
                Console.WriteLine("web services listening on 127.0.0.1:" + server.Port.ToString(CultureInfo.InvariantCulture));

                // Started in the background, stdin is /dev/null and ends at once: then run until killed.
                Stopwatch watch = Stopwatch.StartNew();
                if (Console.In.ReadLine() == null && watch.ElapsedMilliseconds < 1000)
                    Thread.Sleep(Timeout.Infinite);
                while (Console.In.ReadLine() != null)
                {
                }
            }
        }
    }
}
