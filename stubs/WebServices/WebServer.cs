// Stand-in for the web services the SystemView app calls (external IP, handset spec, reverse geocoding).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WebServices
{
    /// <summary>
    /// A tiny HTTP server on 127.0.0.1 that answers the fixed URLs the app calls. It accepts
    /// proxy-form requests (absolute URI in the request line) and origin-form requests with a
    /// Host header, answers once and closes the connection.
    /// </summary>
    public class WebServer : IDisposable
    {
        private const string TextPlain = "text/plain; charset=utf-8";
        private const string TextXml = "text/xml; charset=utf-8";
        private const string Json = "application/json; charset=utf-8";

        private readonly TcpListener listener;
        private readonly List<Spec> specs = new List<Spec>();
        private readonly List<Place> places = new List<Place>();

        private class Spec
        {
            public string Manufacturer;
            public string Model;
            public string Xml;
        }

        private class Place
        {
            public double Latitude;
            public double Longitude;
            public string Address;
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free port.</summary>
        public WebServer(int port)
        {
            LoadSpecs(Path.Combine(AppContext.BaseDirectory, "specs.xml"));
            LoadPlaces(Path.Combine(AppContext.BaseDirectory, "places.txt"));

            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;

            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Start();
        }

        public int Port { get; }

        public void Dispose()
        {
            listener.Stop();
        }

        private void LoadSpecs(string path)
        {
            XDocument doc = XDocument.Load(path);
            foreach (XElement e in doc.Root.Elements("HardWareSpec"))
            {
                specs.Add(new Spec
                {
                    Manufacturer = (string)e.Element("Manufacturer"),
                    Model = (string)e.Element("Model"),
                    Xml = e.ToString(SaveOptions.DisableFormatting)
                });
            }
        }

        private void LoadPlaces(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0)
                    continue;
                string[] parts = line.Split(';', 3);
                places.Add(new Place
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                    Address = parts[2].Trim()
                });
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    if (requestLine == null)
                        return;

                    // Headers: only Host is used; the body, if any, is ignored.
                    string host = null;
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("Host", StringComparison.OrdinalIgnoreCase))
                            host = line.Substring(colon + 1).Trim();
                    }

                    string remoteIp = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    (string status, string contentType, string text) = Answer(requestLine, host, remoteIp);

                    byte[] body = Encoding.UTF8.GetBytes(text);
                    string head = "HTTP/1.1 " + status + "\r\n"
                        + "Content-Type: " + contentType + "\r\n"
                        + "Content-Length: " + body.Length.ToString(CultureInfo.InvariantCulture) + "\r\n"
                        + "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        private (string, string, string) Answer(string requestLine, string host, string remoteIp)
        {
            string[] parts = requestLine.Split(' ');
            Uri uri = null;
            if (parts.Length == 3)
            {
                string target = parts[1];
                if (target.StartsWith("/") && host != null)
                    target = "http://" + host + target;
                if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                    Uri.TryCreate(target, UriKind.Absolute, out uri);
            }
            if (uri == null)
                return NotFound();

            if (Is(uri, "www.lorvafen.example", "/getip.ashx") || Is(uri, "whatismyip.org", "/"))
                return ("200 OK", TextPlain, remoteIp);
            if (Is(uri, "www.lorvafen.example", "/getspec.asmx/GetSpec"))
                return GetSpec(ParseQuery(uri.Query));
            if (Is(uri, "maps.googleapis.com", "/maps/api/geocode/json"))
                return Geocode(ParseQuery(uri.Query));
            return NotFound();
        }

        private static bool Is(Uri uri, string host, string path)
        {
            return uri.Host.Equals(host, StringComparison.OrdinalIgnoreCase) && uri.AbsolutePath == path;
        }

        private static (string, string, string) NotFound()
        {
            return ("404 Not Found", TextPlain, "not found");
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                result[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
            return result;
        }

        private (string, string, string) GetSpec(Dictionary<string, string> query)
        {
            string manufacturer, model;
            query.TryGetValue("manufacturer", out manufacturer);
            query.TryGetValue("model", out model);

            string text = "no spec for this handset";
            foreach (Spec spec in specs)
            {
                if (manufacturer != null && model != null
                    && string.Equals(spec.Manufacturer, manufacturer, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(spec.Model, model, StringComparison.OrdinalIgnoreCase))
                {
                    // The app unescapes only these two, so only these two are escaped.
                    text = spec.Xml.Replace("<", "&lt;").Replace(">", "&gt;");
                    break;
                }
            }
            return ("200 OK", TextXml,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://www.lorvafen.example/\">" + text + "</string>");
        }

        private (string, string, string) Geocode(Dictionary<string, string> query)
        {
            string latlng;
            query.TryGetValue("latlng", out latlng);
            string[] parts = latlng == null ? new string[0] : latlng.Split(',');
            double lat = 0, lon = 0;
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                || !double.IsFinite(lat) || !double.IsFinite(lon))
            {
                return ("400 Bad Request", Json,
                    "{\n   \"results\" : [],\n   \"status\" : \"INVALID_REQUEST\"\n}\n");
            }

            // Any point gets the single nearest listed place, however far away it lies, whereas
            // Google's reverse geocoding gives addresses at the point itself and often several
            // results.
            Place nearest = null;
            double best = double.MaxValue;
            foreach (Place place in places)
            {
                double d = Distance(lat, lon, place.Latitude, place.Longitude);
                if (d < best)
                {
                    best = d;
                    nearest = place;
                }
            }

            // One key a line, as the app scans the answer line by line.
            string json = "{\n"
                + "   \"results\" : [\n"
                + "      {\n"
                + "         \"formatted_address\" : \"" + nearest.Address + "\",\n"
                + "         \"geometry\" : {\n"
                + "            \"location\" : {\n"
                + "               \"lat\" : " + nearest.Latitude.ToString(CultureInfo.InvariantCulture) + ",\n"
                + "               \"lng\" : " + nearest.Longitude.ToString(CultureInfo.InvariantCulture) + "\n"
                + "            }\n"
                + "         }\n"
                + "      }\n"
                + "   ],\n"
                + "   \"status\" : \"OK\"\n"
                + "}\n";
            return ("200 OK", Json, json);
        }

        // Great-circle angle between two points (haversine); only used for comparing.
        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double dLat = (lat2 - lat1) * r;
            double dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Math.Asin(Math.Sqrt(Math.Min(1, a)));
        }
    }
}
