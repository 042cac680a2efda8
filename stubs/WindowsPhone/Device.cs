// Stand-in for the Windows Phone platform: the device, read from the device profile the phone host loads (Microsoft.Phone.Info, Microsoft.Phone.Net.NetworkInformation, Microsoft.Devices).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace PhoneStub
{
    /// <summary>
    /// The device profile: "Key=Value" lines (model, ids, memory, screen, network, location,
    /// accelerometer, FM radio, media folder). A missing key is a value the device does not have.
    /// </summary>
    public static class DeviceProfile
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string Directory { get; private set; }

        public static void Load(string path)
        {
            values = File.ReadAllLines(path)
                .Where(l => l.Contains('=') && !l.TrimStart().StartsWith("#", StringComparison.Ordinal))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            Directory = Path.GetDirectoryName(Path.GetFullPath(path));
        }

        public static bool Has(string key)
        {
            return values.ContainsKey(key);
        }

        public static string Get(string key)
        {
            string value;
            if (!values.TryGetValue(key, out value))
                throw new ArgumentOutOfRangeException(key, "The device has no " + key);
            return value;
        }

        public static double[] GetNumbers(string key)
        {
            return Get(key).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            switch (propertyName)
            {
                case "ApplicationCurrentMemoryUsage":
                    // Gives the host process's working set, not the memory figure the phone would
                    // report for the app.
                    return Environment.WorkingSet;
                case "DeviceTotalMemory":
                    return long.Parse(PhoneStub.DeviceProfile.Get(propertyName), CultureInfo.InvariantCulture);
                case "DeviceUniqueId":
                    return Convert.FromHexString(PhoneStub.DeviceProfile.Get(propertyName));
                case "DeviceName":
                case "DeviceManufacturer":
                case "DeviceHardwareVersion":
                case "DeviceFirmwareVersion":
                    return PhoneStub.DeviceProfile.Get(propertyName);
                default:
                    throw new ArgumentOutOfRangeException(propertyName);
            }
        }
    }

    public static class UserExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            if (propertyName != "ANID")
                throw new ArgumentOutOfRangeException(propertyName);
            return PhoneStub.DeviceProfile.Get(propertyName);
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma }

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get { return PhoneStub.DeviceProfile.Has("NetworkType") ? (NetworkInterfaceType)Enum.Parse(typeof(NetworkInterfaceType), PhoneStub.DeviceProfile.Get("NetworkType"), true) : NetworkInterfaceType.None; }
        }
    }
}

namespace Microsoft.Devices.Radio
{
    public enum RadioRegion { UnitedStates, Japan, Europe }

    public enum RadioPowerMode { On, Off }

    public sealed class FMRadio
    {
        public static FMRadio Instance { get; } = new FMRadio();

        /// <summary>
        /// CurrentRegion, Frequency and PowerMode are read-only here and come straight from the
        /// profile; on the phone's FMRadio they can be set to tune or to switch the radio on and
        /// off.
        /// </summary>
        public RadioRegion CurrentRegion { get { return (RadioRegion)Enum.Parse(typeof(RadioRegion), PhoneStub.DeviceProfile.Get("FMRadioRegion"), true); } }
        public double Frequency { get { return double.Parse(PhoneStub.DeviceProfile.Get("FMRadioFrequency"), CultureInfo.InvariantCulture); } }
        public RadioPowerMode PowerMode { get { return (RadioPowerMode)Enum.Parse(typeof(RadioPowerMode), PhoneStub.DeviceProfile.Get("FMRadioPowerMode"), true); } }
        public double SignalStrength { get { return double.Parse(PhoneStub.DeviceProfile.Get("FMRadioSignalStrength"), CultureInfo.InvariantCulture); } }
    }
}

namespace Microsoft.Devices.Sensors
{
    public enum SensorState { NotSupported, Ready, Initializing, NoData, NoPermissions, Disabled }

    public class AccelerometerFailedException : Exception
    {
        public AccelerometerFailedException(string message) : base(message)
        {
        }
    }

    public class AccelerometerReadingEventArgs : EventArgs
    {
        internal AccelerometerReadingEventArgs(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    /// <summary>
    /// Reads the profile's "Accelerometer=x,y,z": Start goes Initializing, then Ready with one
    /// reading on a pool thread, as the sensor's readings arrive on the phone. Without that key
    /// there is no accelerometer and Start fails.
    /// </summary>
    public sealed class Accelerometer
    {
        private Timer timer;

        public SensorState State { get; private set; }
        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        public void Start()
        {
            if (!PhoneStub.DeviceProfile.Has("Accelerometer"))
            {
                State = SensorState.NotSupported;
                throw new AccelerometerFailedException("this device has no accelerometer");
            }
            State = SensorState.Initializing;
            timer = new Timer(delegate
            {
                double[] v = PhoneStub.DeviceProfile.GetNumbers("Accelerometer");
                // The stub raises ReadingChanged once, 200 ms after Start, with the fixed profile
                // reading, whereas the phone's accelerometer keeps raising readings for as long as
                // it is started.
                State = SensorState.Ready;
                if (ReadingChanged != null)
                    ReadingChanged(this, new AccelerometerReadingEventArgs(v[0], v[1], v[2]));
            }, null, 200, Timeout.Infinite);
        }
    }
}
