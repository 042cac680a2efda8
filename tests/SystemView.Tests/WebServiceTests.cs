using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace SystemView.Tests
{
    public class WebServiceTests : PhoneTest
    {
        [Fact]
        public void RefreshShowsTheExternalIpOnConnectivityAndStatus()
        {
            Start();

            Assert.Equal("- external ip | 127.0.0.1 | (star.off)", Item(Do("tap connectivity", "tap refresh", "wait 2"), "external ip"));
            Assert.Equal("- external ip | 127.0.0.1 | (star.off)", Item(Do("back", "tap status"), "external ip"));
        }

        /// <summary>A proxy whose first IP service fails; the fallback one answers 203.0.113.9.</summary>
        private static TcpListener FailingFirstService()
        {
            // Port 0 lets the system pick a free port, which the test reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Stopping the listener makes AcceptTcpClient throw SocketException, which ends the
            // loop. The thread is a background one, so it cannot hold the test process open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream);
                            string request = reader.ReadLine();
                            // Reads past the header lines up to the blank line that ends them, so
                            // the reply is written only after the whole request head is read.
                            while (reader.ReadLine().Length > 0)
                            {
                            }
                            // Only a request line naming the fallback host gets 200, with an
                            // 11-byte body that is exactly the length of 203.0.113.9. Every other
                            // request gets 500 with no body.
                            string answer = request.Contains("whatismyip.org")
                                ? "HTTP/1.1 200 OK\r\nContent-Length: 11\r\nConnection: close\r\n\r\n203.0.113.9"
                                : "HTTP/1.1 500 Error\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                            byte[] bytes = Encoding.ASCII.GetBytes(answer);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void TheFallbackServiceAnswersWhenTheFirstFailsAndUnknownWhenBothFail()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            TcpListener failing = FailingFirstService();
            try
            {
                Start();
                // The app's lookups now go through the failing listener. The saved proxy is put
                // back in finally.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)failing.LocalEndpoint).Port);
                Assert.Equal("- external ip | 203.0.113.9 | (star.off)", Item(Do("tap ids", "tap refresh", "wait 2"), "external ip"));

                // With the listener stopped both services fail, and the row asks for a refresh.
                failing.Stop();
                Assert.Equal("- external ip | unknown, try refresh | (star.off)", Item(Do("tap refresh", "wait 2"), "external ip"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                failing.Stop();
            }
        }

        [Fact]
        public void AKnownHandsetGetsItsSpecItemsWhichTheNextStartReadsFromHardwareData()
        {
            string profile = Profile("DeviceManufacturer=HTC", "DeviceName=T9292");
            string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            // Both processes share one store folder, which is how the second run finds what the
            // first one saved.
            string first = RunPhoneProcess(profile, store, true, "tap hardware", "wait 3");
            // No web service this time: the spec comes from the cache.
            string second = RunPhoneProcess(profile, store, false, "tap hardware");

            Assert.Contains("- alias | HD7 |", first);
            Assert.Contains("- alias | HD7 |", second);
            Assert.Contains("- cpu | ", second);
        }

        [Fact]
        public void WithoutANetworkTheFailedSpecAndAddressLookupsClearTheBusyBar()
        {
            string output = RunPhoneProcess(Profile(), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), false,
                "tap OK", "wait 1", "tap settings", "tap Allow", "back", "tap location", "wait 3", "show");
            // Only the last screen in the output, the one printed after show, is checked.
            string screen = output.Substring(output.LastIndexOf("== /", StringComparison.Ordinal));

            Assert.Contains("- approx address | unknown |", screen);
            Assert.DoesNotContain("(busy)", screen);
        }

        [Fact]
        public void AnUnknownHandsetListsOnlyTheBasicItems()
        {
            string output = RunPhoneProcess(Profile("DeviceManufacturer=ACME", "DeviceName=X1"), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), true,
                "tap hardware", "wait 3");

            // An unknown maker and model get only basic rows such as model and resolution, with no
            // alias.
            Assert.Contains("- model | X1 |", output);
            Assert.DoesNotContain("- alias |", output);
            Assert.Contains("- screen resolution | 480 x 800 |", output);
        }
    }
}
