// Stand-in for the Windows Phone platform: the location service (System.Device.Location), reporting the device profile's fix.
using System;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace System.Device.Location
{
    /// <summary>Equal when latitude and longitude are, as the phone's.</summary>
    public class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public GeoCoordinate()
            : this(double.NaN, double.NaN)
        {
        }

        public GeoCoordinate(double latitude, double longitude)
            : this(latitude, longitude, double.NaN)
        {
        }

        /// <summary>
        /// Latitude and longitude are stored as given, out of range or not; the library's
        /// GeoCoordinate throws ArgumentOutOfRangeException for latitudes outside -90..90 or
        /// longitudes outside -180..180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public bool IsUnknown { get { return Equals(Unknown); } }

        public bool Equals(GeoCoordinate other)
        {
            return !ReferenceEquals(other, null) && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GeoCoordinate);
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }

        public static bool operator ==(GeoCoordinate left, GeoCoordinate right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(GeoCoordinate left, GeoCoordinate right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return IsUnknown ? "Unknown" : Latitude.ToString("0.000", CultureInfo.InvariantCulture) + ", " + Longitude.ToString("0.000", CultureInfo.InvariantCulture);
        }
    }

    public enum GeoPositionStatus { Ready, Initializing, NoData, Disabled }

    public enum GeoPositionPermission { Unknown, Granted, Denied }

    public enum GeoPositionAccuracy { Default, High }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Timestamp = timestamp;
            Location = position;
        }

        public DateTimeOffset Timestamp { get; private set; }
        public T Location { get; private set; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status)
        {
            Status = status;
        }

        public GeoPositionStatus Status { get; private set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; private set; }
    }

    /// <summary>
    /// Start goes Initializing, then, a moment later, Ready with the profile's "Location=lat,lon,alt"
    /// fix, Disabled when the profile has "LocationPermission=Denied", or NoData when it has no
    /// fix. Events arrive on the UI thread.
    /// </summary>
    public class GeoCoordinateWatcher : IDisposable
    {
        private Timer timer;

        /// <summary>
        /// desiredAccuracy is ignored here, while the library's watcher keeps it as
        /// DesiredAccuracy.
        /// </summary>
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
            Status = GeoPositionStatus.Disabled;
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, GeoCoordinate.Unknown);
        }

        /// <summary>
        /// Only stored: the stub reports a single fix, so no movement is ever measured against this
        /// threshold.
        /// </summary>
        public double MovementThreshold { get; set; }
        public GeoPositionStatus Status { get; private set; }
        public GeoPositionPermission Permission { get; private set; }
        public GeoPosition<GeoCoordinate> Position { get; private set; }
        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        /// <summary>
        /// suppressPermissionPrompt is ignored; permission comes only from the profile's
        /// "LocationPermission" key, read when the fix is due.
        /// </summary>
        public void Start(bool suppressPermissionPrompt)
        {
            Status = GeoPositionStatus.Initializing;
            Deployment.Current.Dispatcher.BeginInvoke(() => SetStatus(GeoPositionStatus.Initializing));
            timer = new Timer(delegate { Deployment.Current.Dispatcher.BeginInvoke(Fix); }, null, 1000, Timeout.Infinite);
        }

        private void Fix()
        {
            if (Status != GeoPositionStatus.Initializing)
                return;
            bool denied = PhoneStub.DeviceProfile.Has("LocationPermission") && PhoneStub.DeviceProfile.Get("LocationPermission") == "Denied";
            Permission = denied ? GeoPositionPermission.Denied : GeoPositionPermission.Granted;
            if (denied)
            {
                SetStatus(GeoPositionStatus.Disabled);
                return;
            }
            if (!PhoneStub.DeviceProfile.Has("Location"))
            {
                SetStatus(GeoPositionStatus.NoData);
                return;
            }
            double[] v = PhoneStub.DeviceProfile.GetNumbers("Location");
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, new GeoCoordinate(v[0], v[1], v.Length > 2 ? v[2] : double.NaN));
            SetStatus(GeoPositionStatus.Ready);
            if (PositionChanged != null)
                PositionChanged(this, new GeoPositionChangedEventArgs<GeoCoordinate>(Position));
        }

        private void SetStatus(GeoPositionStatus status)
        {
            Status = status;
            if (StatusChanged != null)
                StatusChanged(this, new GeoPositionStatusChangedEventArgs(status));
        }

        public void Stop()
        {
            Status = GeoPositionStatus.Disabled;
        }

        public void Dispose()
        {
            Stop();
            if (timer != null)
                timer.Dispose();
        }
    }
}
