/*
 * Gathers device, network, media-library, culture, location, accelerometer and flashlight
 * information into one object whose properties are read by data binding. Fixed facts are computed
 * afresh on every get, while changing values sit in fields that the Update methods, watcher and
 * sensor events and WebClient callbacks set through private setters, which raise PropertyChanged
 * only when the value differs. The last coordinate and street address persist in
 * IsolatedStorageSettings, and the hardware spec persists in the isolated file "Hardware.data" or
 * is fetched from a web service when the file is absent or unreadable. Background work runs on
 * ThreadPool work items or WebClient async calls and is bracketed by
 * ActiveItemsUp/ActiveItemsDown, whose zero/non-zero transitions raise "ProgressBar". Callers set
 * LayoutRoot before asking for a flashlight, and set LocationServiceAllowed before calling
 * StartLocationService.
 */
using System;
using System.ComponentModel;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Devices.Radio;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using NetworkInterfaceType = Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;

namespace SystemView
{
    public class SystemInfoData
    {
        /// <summary>
        /// Created at construction and swapped out by InitMediaLibrary; every count and size getter
        /// below queries whichever instance is current at the moment of the read.
        /// </summary>
        private MediaLibrary library = new MediaLibrary();
        private string wifiStatus;

        /// <summary>
        /// Backing text for FreeMemory, written only by UpdateFreeRamCapacity.
        /// </summary>
        private string freeRamCapacity;
        /// <summary>
        /// Boot time is now minus the tick count in milliseconds. For example, a TickCount of
        /// 3,600,000 gives the time one hour before the read. The value is recomputed on each get,
        /// so two reads can differ by the time between them.
        /// </summary>
        public string BootTime
        {
            get
            {
                //if tickcount is less than 0, it has been larger than
                //2147483648 miliseconds (24.9 days). users have to turn
                //off their phone to count their boot time.
                if (Environment.TickCount < 0) 
                {
                    // int.MaxValue milliseconds is 24 days 20:31:23.647, the most the counter can
                    // show before it wraps, so only a lower bound on the uptime is known.
                    TimeSpan t = new TimeSpan(0,0,0,0,int.MaxValue);
                    DateTime current = DateTime.Now;
                    DateTime downTime = current.Add(t.Negate());
                    return "earlier than " + downTime.ToString();
                }
                TimeSpan span = new TimeSpan(0,0,0,0,Environment.TickCount);
                DateTime d = DateTime.Now;
                DateTime result = d.Add(span.Negate());
                        return result.ToString();
            }
        }
        /// <summary>
        /// Guards the read-modify-write of ActiveItemCount, because increments and decrements come
        /// from the UI thread, thread-pool work items and WebClient callbacks.
        /// </summary>
        private object activeItemCountLock = new object();

        private string time;
        private string upTime;
        /// <summary>
        /// Text written only by UpdateUpTime; it raises "up time" when the text changes.
        /// </summary>
        public string UpTime
        {
            get
            {
                return this.upTime;
            }
            private set
            {
                if (this.upTime != value)
                {
                    this.upTime = value;
                    this.notifyPropertyChanged("up time");
                }
            }
        }

        public string WIFIStatus
        {
            get { return wifiStatus; }
            private set
            {
                if (wifiStatus != value)
                {
                    wifiStatus = value;
                    notifyPropertyChanged("wifi");
                }
            }
        }

        /// <summary>
        /// Status text written by watcher_StatusChanged, and set to "Off" by StartLocationService
        /// when location use is not allowed.
        /// </summary>
        public string LocationServiceStatus
        {
            get
            {
                return this.locationServiceStatus;
            }
            private set
            {
                if (this.locationServiceStatus != value)
                {
                    this.locationServiceStatus = value;
                    this.notifyPropertyChanged("location service");
                }
            }
        }

        /// <summary>
        /// Formats the cached coordinate to three decimals in the current culture. For example, a
        /// longitude of 13.40495 becomes "13.405". The "(cached data)" line is appended whenever
        /// the watcher has not reported Ready since the last stop or failure, even though the
        /// coordinate itself comes from the cache in both branches.
        /// </summary>
        public string GPSLocation
        {
            get {
                GeoCoordinate gc = IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] as GeoCoordinate;
                if (gc != null) 
                {
                    if (!this.locationDataEnabled)
                    {
                        return string.Format("longitude:{0}, latitude:{1}, altitude:{2}\r\n",
                            gc.Longitude.ToString("0.000"),
                            gc.Latitude.ToString("0.000"),
                            gc.Altitude.ToString("0.000")) + "(cached data)";
                    }
                    else
                    {
                        return string.Format("longitude:{0}, latitude:{1}, altitude:{2}",
                            gc.Longitude.ToString("0.000"),
                            gc.Latitude.ToString("0.000"),
                            gc.Altitude.ToString("0.000"));
                    }
                }
                return "no data"; 
            }
        }

        /// <summary>
        /// Unlike GPSLocation, the numbers here use the invariant culture, so the decimal separator
        /// inside the query is a dot even on a comma-decimal device. Latitude comes first; for
        /// example, 52.52 and 13.405 give "loc:52.520,13.405".
        /// </summary>
        public string GPSLocationMapLink
        {
            get
            {
                GeoCoordinate gc = IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] as GeoCoordinate;
                if (gc != null)
                {
                    double lat = gc.Latitude;
                    double lon = gc.Longitude;
                    if (!this.locationDataEnabled)
                    {
                        return string.Format("http://maps.google.com/maps?t=m&q=loc:{0},{1}&z=14\r\n", lat.ToString("0.000", CultureInfo.InvariantCulture), lon.ToString("0.000", CultureInfo.InvariantCulture)) + "(cached data)";
                    } else
                    {
                        return string.Format("http://maps.google.com/maps?t=m&q=loc:{0},{1}&z=14", lat.ToString("0.000", CultureInfo.InvariantCulture), lon.ToString("0.000", CultureInfo.InvariantCulture));
                    }
                }
                return "no data"; 
            }
        }

        /// <summary>
        /// The getter has a side effect: whenever a cached coordinate exists, each read also passes
        /// it to Common.SetView together with Common.AreaMap. With no cache, the getter returns a
        /// fresh GeoCoordinate, and no cached value is created for it.
        /// </summary>
        public GeoCoordinate GeoCoordinateInfo
        {
            get
            {
                GeoCoordinate gc = IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] as GeoCoordinate;
                if (gc != null)
                {
                    Common.SetView(Common.AreaMap, gc);
                    return gc;
                }
                return new GeoCoordinate();
            }
            private set
            {
                GeoCoordinate gc = IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] as GeoCoordinate;
                // GeoCoordinate compares by value, so assigning an equal coordinate neither rewrites
                // the cache nor raises the notification.
                if (gc != value)
                {
                    IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] = value;
                    this.notifyPropertyChanged("gps location");
                }
            }
        }

        /// <summary>
        /// An empty or missing cache yields "unknown". A stored address is marked as cached when
        /// live location data is off or no network is available, because either condition stops
        /// StartLookUpLocationAddress from refreshing it.
        /// </summary>
        public string GeoLocationAddress
        {
            get {
                string s = IsolatedStorageSettings.ApplicationSettings["GeoLocationAddressCache"] as string;
                if (string.IsNullOrEmpty(s))
                {
                    return "unknown";
                }
                if (!this.locationDataEnabled || !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    return s + "\r\n(cached data)";
                }
                return s; 
            }
            // Writes through to IsolatedStorageSettings, so the address survives restarts; the
            // "approx address" notification fires only for a different string.
            private set
            {
                string s = IsolatedStorageSettings.ApplicationSettings["GeoLocationAddressCache"] as string;
                if (s != value)
                {
                    IsolatedStorageSettings.ApplicationSettings["GeoLocationAddressCache"] = value;
                    this.notifyPropertyChanged("approx address");
                }
            }
        }

        /// <summary>
        /// Shows the coordinate block whenever a cached coordinate exists, whether it is live or
        /// cached.
        /// </summary>
        public Visibility GeoLocationCoordinateAvailable
        {
            get
            {
                if (IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] != null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility GeoLocationAddressAvailable
        {
            get
            {
                if (!string.IsNullOrEmpty(IsolatedStorageSettings.ApplicationSettings["GeoLocationAddressCache"] as string))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only when a coordinate is cached and it cannot currently be refreshed, either
        /// because location data is off or because no network is available.
        /// </summary>
        public Visibility GeoLocationCoordinateCacheAvailable
        {
            get
            {
                if (!this.locationDataEnabled || !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    if (IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] != null)
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies the same rule as the coordinate marker, but for the address cache; an empty
        /// string counts as no address.
        /// </summary>
        public Visibility GeoLocationAddressCacheAvailable
        {
            get
            {
                string s = IsolatedStorageSettings.ApplicationSettings["GeoLocationAddressCache"] as string;
                if (!this.locationDataEnabled || !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The setter skips both the assignment and the notification when the new text equals the
        /// current one.
        /// </summary>
        public string FreeMemory
        {
            get { return freeRamCapacity; }
            private set
            {
                if (freeRamCapacity != value)
                {
                    freeRamCapacity = value;
                    notifyPropertyChanged("free ram");
                }
            }
        }

        /// <summary>
        /// Records whether the user allows location use. StartLocationService reads it to choose
        /// between starting and stopping the watcher.
        /// </summary>
        private bool locationServiceAllowed = false;

        /// <summary>
        /// Becomes true only when the watcher reports Ready, and false on Disabled, NoData or a
        /// stop. The location display properties read it to decide whether to add the cached-data
        /// markers.
        /// </summary>
        private bool locationDataEnabled = false;
        public bool LocationDataEnabled
        {
            get { return this.locationDataEnabled; }
            private set
            {
                if (this.locationDataEnabled != value)
                {
                    this.locationDataEnabled = value;
                    this.notifyPropertyChanged("gps location");
                }
            }
        }

        /// <summary>
        /// Holds either null or the VideoCameraFlashlight created by InitializeFlashlight;
        /// TryTurnOnLight drops it and creates it again when turning on fails.
        /// </summary>
        private Flashlight flashlight;
        public Flashlight Flashlight
        {
            get { return flashlight; }
        }

        /// <summary>
        /// Must be set before InitializeFlashlight is called; while it is null,
        /// InitializeFlashlight creates no flashlight.
        /// </summary>
        Grid layoutRoot;
        public Grid LayoutRoot
        {
            get { return layoutRoot; }
            set { layoutRoot = value; }
        }

        private string locationServiceStatus;
        /// <summary>
        /// Created lazily by StartLocationButton_Click and kept across stops, unless Stop throws.
        /// </summary>
        private GeoCoordinateWatcher watcher;
        private Accelerometer accelerometer;
        /// <summary>
        /// The last formatted reading or start error. The X, Y and Z fields hold the same reading
        /// as two-decimal strings.
        /// </summary>
        private string accelerometerState;
        private string accelerometerX;
        private string accelerometerY;
        private string accelerometerZ;
        /// <summary>
        /// Each network address change queues a new external IP lookup, so no lookup starts here
        /// until the address changes or GetExternalIP is called. The hardware spec is then loaded
        /// from the cache file, or a web fetch starts, during construction.
        /// </summary>
        public SystemInfoData()
        {
            System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(GetExternalIP);
            
            hardwareInfo = new HardWareSpec();
            readHardwareInfo();
        }

        private string ipAddress;

        /// <summary>
        /// Any failure in the lookup or in the cast returns the default, so a missing property and
        /// a value of the wrong type look the same. For example, DeviceTotalMemory is boxed as a
        /// long and casts to long, and -1 comes back if it cannot be read.
        /// </summary>
        T safeGetDeviceExtendedProperty<T>(string id, T defaultValue)
        {
            try
            {
                return (T)DeviceExtendedProperties.GetValue(id);
            } 
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Uses the same fallback rule for per-user properties; LiveID relies on the "-" default
        /// being too short to parse.
        /// </summary>
        T safeGetUserExtendedProperty<T>(string id, T defaultValue)
        {
            try
            {
                return (T)UserExtendedProperties.GetValue(id);
            } 
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public string Model
        {
            get 
            {
                return safeGetDeviceExtendedProperty<string>("DeviceName", "unknown");
            }
        }

        public string Manufacturer
        {
            get
            {
                return safeGetDeviceExtendedProperty<string>("DeviceManufacturer", "unknown");
            }
        }

        public string HardwareVersion
        {
            get
            {
                return safeGetDeviceExtendedProperty<string>("DeviceHardwareVersion", "0.0.0.0");
            }
        }

        /// <summary>
        /// Each byte becomes two lowercase hex digits, with a dash after every fourth byte. A
        /// 20-byte id therefore becomes five groups of eight digits joined by four dashes, 44
        /// characters in all.
        /// </summary>
        public string DeviceID
        {
            get
            {
                
                try
                {
                    byte[] deviceID = safeGetDeviceExtendedProperty<byte[]>("DeviceUniqueId", new byte[20]);
                    string deviceIdString = "";
                    int i = 0;
                    foreach (byte b in deviceID)
                    {
                        deviceIdString += String.Format("{0:x2}", b);
                        // The pre-increment counts bytes already written, and the i < Length check
                        // keeps a dash from trailing the last group.
                        if (++i % 4 == 0 && i < deviceID.Length)
                            deviceIdString += "-";
                                    }

                    return deviceIdString;
                } catch (Exception e)
                {
                    return e.Message;
                }
            }
        }

        /// <summary>
        /// Builds a compact offset label from the hour and minute parts. For example, +5:30 gives
        /// "UTC+05:30" and -3:00 gives "UTC-03", since zero minutes are left out.
        /// </summary>
        private string formatUtcString(TimeSpan timeOffset)
        {
            var result = "UTC";
            if (timeOffset.Hours != 0)
            {
                result += (timeOffset.Hours > 0 ? "+" : "-");
                result += Math.Abs(timeOffset.Hours).ToString("D2");
                if (timeOffset.Minutes != 0)
                    result += ":" + Math.Abs(timeOffset.Minutes).ToString("D2");
            }
            return result;
        }

        /// <summary>
        /// Sizes above 1 GiB are shown in GB, truncated to one decimal in the current culture. For
        /// example, 2,684,354,560 bytes is 2.5 GiB, so (long)25/10 gives "2.5GB", and 1.99 GiB
        /// truncates to "1.9GB". Other sizes are whole MiB by integer division: exactly 1 GiB
        /// prints "1024MB" and 500,000,000 bytes prints "476MB".
        /// </summary>
        string formatSize(long bytes)
        {
            double gigabytes = bytes / 1024d / 1024d / 1024d;
            if (gigabytes > 1d)
            {
                return ((long)(gigabytes * 10)/10d).ToString() + "GB";
            }
            else
            {
                return (bytes / 1024 / 1024).ToString() + "MB";
            }
        }

        /// <summary>
        /// Formats the DeviceTotalMemory property, the same value UpdateFreeRamCapacity uses as its
        /// total; -1 from the safe getter means the property could not be read.
        /// </summary>
        public string StorageCapacity
        {
            get
            {
                long bytes = safeGetDeviceExtendedProperty<long>("DeviceTotalMemory", -1);
                if (bytes == -1)
                {
                    return "unknown";
                }
                return formatSize(bytes);
            }
        }

        /// <summary>
        /// Both numbers come from the host content's actual size at the moment of the read.
        /// </summary>
        public string ScreenResolution
        {
            get
            {
                var width = Application.Current.Host.Content.ActualWidth;
                return (width.ToString() + " x " + Application.Current.Host.Content.ActualHeight.ToString());
            }
        }

        private HardWareSpec hardwareInfo;
        public HardWareSpec HardwareInfo
        {
            get
            {
                return this.hardwareInfo;
            }
        }

        /// <summary>
        /// readHardwareInfo sets this field directly at construction, with no notification. The web
        /// lookup sets it through the property so that bindings refresh.
        /// </summary>
        private bool isHardwareInfoAvailable;
        public bool IsHardwareInfoAvailable
        {
            get
            {
                return this.isHardwareInfoAvailable;
            }
            // Only a change to true raises "HardwareInfo". Setting it false, or setting true
            // again, is stored but does not clear or suppress anything else.
            private set
            {
                this.isHardwareInfoAvailable = value;
                if (this.isHardwareInfoAvailable)
                {
                    this.notifyPropertyChanged("HardwareInfo");
                }
            }
        }

        /// <summary>
        /// Reports free space in this application's isolated store. On failure, the full exception
        /// text becomes the displayed value.
        /// </summary>
        public string DeviceAvailableStorage
        {
            get
            {
                try
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        long available = store.AvailableFreeSpace;
                        return formatSize(available);
                    }
                } catch (Exception e)
                {
                    return e.ToString();
                }
            }
        }

        /// <summary>
        /// Each read queries the current MediaLibrary, so the counts reflect the library at the
        /// moment of the read.
        /// </summary>
        public string NumberOfSongs
        {
            get
            {
                return library.Songs.Count.ToString();
            }
        }

        /// <summary>
        /// Replaces the library instance so that later count and size reads use a fresh one.
        /// </summary>
        public void InitMediaLibrary()
        {
            library = new MediaLibrary();
        }

        public string NumberOfPictures
        {
            get
            {
                return library.Pictures.Count.ToString();
            }
        }

        /// <summary>
        /// Opens every picture's image stream to sum the lengths, so each read costs time in
        /// proportion to the library size. Pictures whose GetImage throws InvalidOperationException
        /// count as zero bytes instead of stopping the total.
        /// </summary>
        public string PicturesSize
        {
            get
            {
                long total = 0;
                foreach (var picture in library.Pictures)
                {
                    try
                    {
                        using (var stream = picture.GetImage())
                        {
                            total += stream.Length;
                        }
                    } catch (InvalidOperationException)
                    {
                    }
                }
                return formatSize(total);
            }
        }

        public string NumberOfSavedPictures
        {
            get
            {
                return library.SavedPictures.Count.ToString();
            }
        }

        public string NumberOfAlbums
        {
            get
            {
                return library.Albums.Count.ToString();
            }
        }
        
        public string NumberOfArtists
        {
            get
            {
                return library.Artists.Count.ToString();
            }
        }
        
        public string NumberOfGenres
        {
            get
            {
                return library.Genres.Count.ToString();
            }
        }
        
        public string NumberOfPlaylists
        {
            get
            {
                return library.Playlists.Count.ToString();
            }
        }

        /// <summary>
        /// "On" means the platform reports any usable network, not just mobile data.
        /// </summary>
        public string DataEnable
        {
            get {
                bool ret = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                if (ret == false)
                {
                    return "Off";
                }
                else
                {
                    return "On";
                }
            }
        }

        /// <summary>
        /// Three common types get short names; any other type shows its enum name, which requires a
        /// second query to the detector.
        /// </summary>
        public string ConnectionInterface
        {
            get 
            {
                switch (NetworkDetector.Instance.GetCurrentNetworkType())
                {
                    case NetworkInterfaceType.Wireless80211:
                        return "Wifi";
                    case NetworkInterfaceType.MobileBroadbandGsm:
                        return "Gsm";
                    case NetworkInterfaceType.MobileBroadbandCdma:
                        return "Cdma";
                    default:
                        return NetworkDetector.Instance.GetCurrentNetworkType().ToString();
                }
            }
        }

        /// <summary>
        /// An empty or null address shows the refresh prompt, so the text of a failed lookup and
        /// the text of an unstarted one look alike.
        /// </summary>
        public string ExternalIP
        {
            get { 
                if (string.IsNullOrEmpty(this.ipAddress))
                {
                    return "unknown, try refresh";
                } else
                {
                    return this.ipAddress;
                }
            }
            private set
            {
                if (this.ipAddress != value)
                {
                    this.ipAddress = value;
                    this.notifyPropertyChanged("external ip");
                }
            }
        }

        /// <summary>
        /// Counts operations in progress. Only crossings between zero and non-zero raise
        /// "ProgressBar". For example, 0→1 notifies, 1→2 and 2→1 do not, and 1→0 notifies again.
        /// </summary>
        private int activeItemCount;
        public int ActiveItemCount
        {
            get
            {
                return this.activeItemCount;
            }
            private set
            {
                int old = this.activeItemCount;
                this.activeItemCount = value;
                if ((old == 0 && value != 0) || (old != 0 && value == 0))
                {
                    this.notifyPropertyChanged("ProgressBar");
                }
            }
        }

        /// <summary>
        /// Every call must be matched by one ActiveItemsDown on each exit path, or the progress
        /// indicator stays on.
        /// </summary>
        public void ActiveItemsUp()
        {
            lock(activeItemCountLock)
                this.ActiveItemCount += 1;
        }

        public void ActiveItemsDown()
        {
            lock (activeItemCountLock)
                this.ActiveItemCount -= 1;
        }

        public string AccelerometerState
        {
            get
            {
                return this.accelerometerState;
            }
            private set
            {
                if (this.accelerometerState != value)
                {
                    this.accelerometerState = value;
                    this.notifyPropertyChanged("accelerometer");
                }
            }
        }

        /// <summary>
        /// Each FM radio property reads the platform singleton afresh on every get and shows the
        /// enum or number as text.
        /// </summary>
        public string FMRadioCurrentRegion
        {
            get
            {
                return FMRadio.Instance.CurrentRegion.ToString();
            }
        }

        public string FMRadioFrequency
        {
            get
            {
                return FMRadio.Instance.Frequency.ToString();
            }
        }

        public string FMRadioPowerMode
        {
            get
            {
                return FMRadio.Instance.PowerMode.ToString();
            }
        }
        
        public string FMRadioSignalStrength
        {
            get
            {
                return FMRadio.Instance.SignalStrength.ToString();
            }
        }
        
        public string DeviceCulture
        {
            get
            {
                return CultureInfo.CurrentCulture.DisplayName;
            }
        }

        public string DisplayLanguage
        {
            get
            {
                return CultureInfo.CurrentUICulture.DisplayName;
            }
        }

        public string RegionFormat
        {
            get
            {
                return CultureInfo.CurrentCulture.DisplayName;
                
            }
        }

        /// <summary>
        /// Written by UpdateLocalTime; it notifies only when the formatted text changes, so calls
        /// within the same second raise nothing.
        /// </summary>
        public string Time
        {
            get
            {
                return this.time;
            }
            private set
            {
                if (this.time != value)
                {
                    this.time = value;
                    this.notifyPropertyChanged("local time");
                }
            }
        }

        public string TimeZone
        {
            get
            {
                return TimeZoneInfo.Local.DisplayName;
            }
        }

        /// <summary>
        /// Takes the 32 characters after the first two of the ANID value, lowercases them and
        /// inserts a dash every eight characters. The (i - 1) term skips dashes already inserted.
        /// For example, with 32 characters, dashes go in at 8, 17 and 26, and at i=4 the position
        /// 35 is not below the length 35, so the result is 35 characters in four groups. A value of
        /// two characters or fewer, or the "-" default, gives "unknown".
        /// </summary>
        public string LiveID
        {
            get
            {
                var userid = safeGetUserExtendedProperty<string>("ANID", "-");
                string id = "unknown";
                int i =0;
                if (!string.IsNullOrEmpty(userid) && userid.Length > 2)
                {
                    id = userid.Substring(2,32).ToLower();
                    for (i = 1; i * 8 < id.Length; ++i)
                    {
                        if (i * 8 + (i - 1) < id.Length)
                        {
                            id = id.Insert(i * 8 + (i - 1), "-");
                        }
                    }
                }

                return id;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return safeGetDeviceExtendedProperty<string>("DeviceFirmwareVersion", "0.0.0.0");
            }
        }
        
        public string OSVersion
        {
            get
            {
                return Environment.OSVersion.Version.ToString();
            }
        }

        public string NETCLRVersion
        {
            get
            {
                return Environment.Version.ToString();
            }
        }

        /// <summary>
        /// Uses the current culture's long time pattern.
        /// </summary>
        public void UpdateLocalTime()
        {
            Time = DateTime.Now.ToLongTimeString();
        }

        /// <summary>
        /// The text starts at the largest non-zero unit and includes every smaller unit. For
        /// example, a TickCount of 3,725,000 is 1 h 2 min 5 s, which gives "1 hours 2 minutes 5
        /// seconds". A negative tick count means the counter has wrapped, so only a lower bound is
        /// shown.
        /// </summary>
        public void UpdateUpTime()
        {
            if(Environment.TickCount < 0)
            {
                this.UpTime = "more than 24.9 days";
                return;
            }
            var t = new TimeSpan(0, 0, 0, 0, Environment.TickCount);
            if (t.Days == 0)
            {
                if (t.Hours == 0)
                {
                    if (t.Minutes == 0)
                    {
                        this.UpTime = string.Format("{0} seconds", t.Seconds);
                    }
                    else
                    {
                        this.UpTime = string.Format("{0} minutes {1} seconds", t.Minutes, t.Seconds);
                    }
                }
                else
                {
                    this.UpTime = string.Format("{0} hours {1} minutes {2} seconds", t.Hours, t.Minutes, t.Seconds);
                }
            }
            else
            {
                this.UpTime = string.Format("{0} days {1} hours {2} minutes {3} seconds",
                    t.Days, t.Hours, t.Minutes, t.Seconds);
            }
        }

        /// <summary>
        /// "On" only when the current interface is Wireless80211; every other type, including none,
        /// reports "Off".
        /// </summary>
        public void UpdateWIFIStatus() 
        {
            bool ret = false;
            var networkType = NetworkDetector.Instance.GetCurrentNetworkType();
            switch (networkType)
            {
                case NetworkInterfaceType.Wireless80211:
                    ret = true;
                    break;
                default:
                    ret = false;
                    break;
            }

            this.WIFIStatus = ret ? "On" : "Off";
        }

        /// <summary>
        /// Computes total device memory minus this application's current usage, and gives "unknown"
        /// if either property is unreadable. For example, 512 MiB total and 40 MiB in use gives
        /// "472MB".
        /// </summary>
        public void UpdateFreeRamCapacity()
        {
            long total = safeGetDeviceExtendedProperty<long>("DeviceTotalMemory", -1);
            long current = safeGetDeviceExtendedProperty<long>("ApplicationCurrentMemoryUsage", -1);
            if (total == -1 || current == -1)
            {
                FreeMemory = "unknown";
            }
            else
            {
                FreeMemory = formatSize(total - current);
            }
        }

        /// <summary>
        /// The allowed flag is passed as the work item's state, so the queued call starts or stops
        /// according to the value at queue time. When location is allowed and live data is already
        /// enabled, nothing is queued.
        /// </summary>
        public void StartLocationService()
        {
            if (this.LocationServiceAllowed)
            {
                if (!this.locationDataEnabled)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(doUpdateLocation), this.LocationServiceAllowed);
                }
            } else
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(doUpdateLocation), this.LocationServiceAllowed);
                this.LocationServiceStatus = "Off";
            }
        }
        /// <summary>
        /// The null sender and event arguments work because neither handler reads them.
        /// </summary>
        private void doUpdateLocation(object state)
        {
            if ((bool)state)
                this.StartLocationButton_Click(null, null);
            else
                this.StopLocationButton_Click(null, null);
        }

        /// <summary>
        /// The watcher is built once with default accuracy and a 20-meter movement threshold, so
        /// smaller moves raise no PositionChanged. A watcher that is Initializing is left alone, so
        /// repeated calls do not restart a start in progress. A Disabled watcher is stopped before
        /// Start(true), which suppresses the permission prompt. The Up/Down pair covers only this
        /// synchronous part; status events arrive later.
        /// </summary>
        public void StartLocationButton_Click(object sender, RoutedEventArgs e)
        {
            this.ActiveItemsUp();
            if (this.watcher == null)
            {
                this.watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.Default);
                this.watcher.MovementThreshold = 20;
                this.watcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>(watcher_StatusChanged);
                this.watcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
            }
            if (this.watcher.Status != GeoPositionStatus.Initializing)
            {
                if (this.watcher.Status == GeoPositionStatus.Disabled)
                {
                    this.watcher.Stop();
                }
                this.watcher.Start(true);
            }
            this.ActiveItemsDown();
        }

        /// <summary>
        /// Clearing LocationDataEnabled here switches the location properties to their cached-data
        /// markers right away, without waiting for a status event.
        /// </summary>
        public void StopLocationButton_Click(object sender, RoutedEventArgs e)
        {
            this.ActiveItemsUp();
            if (this.watcher != null)
            {
                try
                {
                    // If Stop throws, the watcher is disposed and dropped, so a later Start makes
                    // a new one.
                    this.watcher.Stop();
                } 
                catch
                {
                    this.watcher.Dispose();
                    this.watcher = null;
                }
            }
            if (this.locationDataEnabled)
            {
                this.LocationDataEnabled = false;
            }
            this.ActiveItemsDown();
        }

        /// <summary>
        /// Translates each status into display text. Ready also stores the current position in the
        /// cache and starts an address lookup for it. Disabled and NoData clear LocationDataEnabled
        /// so that cached values get marked.
        /// </summary>
        void watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            switch (e.Status)
            {
                case GeoPositionStatus.Disabled:
                    // Check to see whether the user has disabled the Location Service.
                    if (this.watcher.Permission == GeoPositionPermission.Denied)
                    {
                        // The user has disabled the Location Service on their device.
                        this.LocationServiceStatus = "You have disabled the Location Service on device";
                    }
                    else
                    {
                        this.LocationServiceStatus = "location is not functioning on this device";
                    }
                    this.LocationDataEnabled = false;
                    break;

                // Initializing changes only the status text and leaves LocationDataEnabled as it
                // was.
                case GeoPositionStatus.Initializing:
                    this.LocationServiceStatus = "The Location Service is initializing.";
                    break;

                case GeoPositionStatus.NoData:
                    this.LocationServiceStatus = "Service is on, but cannot get location data.";
                    this.LocationDataEnabled = false;
                    break;

                case GeoPositionStatus.Ready:
                    this.LocationDataEnabled = true;
                    this.GeoCoordinateInfo = watcher.Position.Location;
                    this.LocationServiceStatus = "Location data is available.";
                    StartLookUpLocationAddress();
                    break;
            }
        }

        /// <summary>
        /// Each reported move writes the new coordinate to the cache and starts a fresh address
        /// lookup, one WebClient per move.
        /// </summary>
        void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            this.GeoCoordinateInfo = e.Position.Location;
            StartLookUpLocationAddress();
        }

        /// <summary>
        /// Changing this raises "IsPoppedUp" but does not start or stop anything;
        /// StartLocationService must be called to act on it.
        /// </summary>
        public bool LocationServiceAllowed
        {
            get {
                return this.locationServiceAllowed;
            }
            set
            {
                if (value != this.locationServiceAllowed)
                {
                    this.locationServiceAllowed = value;
                    this.notifyPropertyChanged("IsPoppedUp");
                }
            }
        }

        /// <summary>
        /// Setters raise this on whichever thread calls them, including thread-pool work items
        /// queued by this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(String propertyName)
        {
            // Copying the delegate first keeps an unsubscribe between the null check and the call
            // from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Its signature matches the network-change handler, so it can be subscribed directly or
        /// called to force a refresh; the request itself runs on the thread pool.
        /// </summary>
        public void GetExternalIP(object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(doUpdateExternalIP));
        }

        /// <summary>
        /// Starts with the primary service and allows one fallback.
        /// </summary>
        private void doUpdateExternalIP(object state)
        {
            this.startLookUpExternalIP("http://www.lorvafen.example/getip.ashx", true);
        }

        /// <summary>
        /// The whole response body is stored as the address. Any exception in the callback,
        /// including ev.Result throwing for a failed request, leads to one retry against the second
        /// service with ContinueToLookUp false. A second failure sets the refresh prompt.
        /// </summary>
        private void startLookUpExternalIP(string uri, bool ContinueToLookUp)
        {
            this.ActiveItemsUp();
            WebClient wc = new WebClient();
            wc.OpenReadCompleted += (se, ev) =>
            {
                try
                {
                    using (StreamReader textReader = new StreamReader(ev.Result))
                    {
                        string ip = textReader.ReadToEnd();
                        this.ExternalIP = ip;
                    }
                }
                catch
                {
                    if (ContinueToLookUp)
                    {
                        // The retry calls ActiveItemsUp before this callback's ActiveItemsDown, so
                        // the count goes 1→2→1 and the progress indicator does not flicker off
                        // between attempts.
                        this.startLookUpExternalIP("http://whatismyip.org/", false);
                    }
                    else
                    {
                        this.ExternalIP = "unknown, try refresh";
                    }
                }
                this.ActiveItemsDown();
            };
            wc.OpenReadAsync(new Uri(uri, UriKind.Absolute));
        }

        /// <summary>
        /// Does nothing while a sensor is initializing or ready, so repeated calls do not start a
        /// second sensor. Otherwise the sensor is created on the thread pool.
        /// </summary>
        public void StartAccelerometerReading()
        {
            if (this.accelerometer == null || (this.accelerometer.State != SensorState.Initializing && this.accelerometer.State != SensorState.Ready))
            {
                // A stopped or failed sensor is dropped, so a new one is made and started.
                this.accelerometer = null;
                ThreadPool.QueueUserWorkItem(new WaitCallback(doUpdateAccelerometerState));
            }
        }
        private void doUpdateAccelerometerState(object state)
        {
            this.startAccelerometerReadingButton_Click(null, null);
        }

        /// <summary>
        /// The null check makes this a no-op if another call has already created a sensor. Only
        /// AccelerometerFailedException from Start is caught and shown as text.
        /// </summary>
        private void startAccelerometerReadingButton_Click(object sender, RoutedEventArgs e)
        {
            if (accelerometer == null)
            {
                ActiveItemsUp();
                this.accelerometer = new Accelerometer();
                this.accelerometer.ReadingChanged += new EventHandler<AccelerometerReadingEventArgs>(accelerometer_ReadingChanged);
                try
                {
                    this.AccelerometerState = "starting accelerometer";
                    this.accelerometer.Start();
                }
                catch (AccelerometerFailedException ex)
                {
                    this.AccelerometerState = string.Format("error starting accelerometer: {0}", ex.Message);
                }
                ActiveItemsDown();
            }
        }
        /// <summary>
        /// Readings arrive off the UI thread, so they are marshalled to the dispatcher before the
        /// state string and its notification change.
        /// </summary>
        private void accelerometer_ReadingChanged(object sender, AccelerometerReadingEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => this.myReadingChanged(e));
        }

        private void myReadingChanged(AccelerometerReadingEventArgs e)
        {
            // Readings queued before StartAccelerometerReading dropped the sensor find it null and
            // are ignored.
            if (this.accelerometer != null)
            {
                this.accelerometerX = e.X.ToString("0.00");
                this.accelerometerY = e.Y.ToString("0.00");
                this.accelerometerZ = e.Z.ToString("0.00");
                this.AccelerometerState = string.Format("{0}: X={1}, Y={2}, Z={3}",
                    this.accelerometer.State.ToString(),
                    this.accelerometerX,
                    this.accelerometerY,
                    this.accelerometerZ);
            }
        }

        /// <summary>
        /// Called from the constructor. A readable cache file fills hardwareInfo without a web
        /// call. An absent file starts the web lookup, whose result later replaces the spec and
        /// writes a new cache.
        /// </summary>
        private void readHardwareInfo()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists("Hardware.data"))
                    {
                        using (var file = new IsolatedStorageFileStream("Hardware.data", FileMode.Open, store))
                        {
                            // Malformed XML in the cache is read as no cache: the spec is looked up
                            // again. Any other failure is swallowed by the outer catch, which
                            // leaves the empty HardWareSpec and no web lookup.
                            XmlSerializer serializer;Type oType;

                            oType = typeof(HardWareSpec);
                        serializer = new XmlSerializer(oType);

                            try
                            {
                                this.hardwareInfo = (HardWareSpec)serializer.Deserialize(file);
                                isHardwareInfoAvailable = true;
                            }
                            catch (SerializationException)
                            {
                            }
                            catch (InvalidOperationException)
                            {
                                this.StartLookUpHardwareInfoFromWebService();
                            }
                        }

                    }
                    else
                    {
                        this.StartLookUpHardwareInfoFromWebService();
                    }
                }
            }
            catch (Exception)
            {
                
            }

        }

        /// <summary>
        /// The old file is deleted first so the new XML is written into a fresh file. Any failure
        /// is ignored, and a missing cache only means the next start fetches the spec again.
        /// </summary>
        private void writeHardwareInfo()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists("Hardware.data"))
                    {
                        store.DeleteFile("Hardware.data");
                    }
                    using (var file = store.CreateFile("Hardware.data"))
                    {
                        XmlSerializer serializer;Type oType;

                            oType = typeof(HardWareSpec);
                        serializer = new XmlSerializer(oType);

                        serializer.Serialize(file, this.hardwareInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The service answers with an XML "string" element whose text is the spec XML in escaped
        /// form. ReadInnerXml keeps the entities escaped, so &amp;lt; and &amp;gt; are turned back
        /// into angle brackets before deserializing. The spec is replaced, cached and announced
        /// only when its SpecVersion differs from the one held. The query carries the Manufacturer
        /// and Model values, which are "unknown" when unreadable.
        /// </summary>
        public void StartLookUpHardwareInfoFromWebService()
        {
            this.ActiveItemsUp();
            WebClient wc = new WebClient();
            wc.OpenReadCompleted += (obj, ev) =>
            {
                XmlSerializer serializer; Type oType;

                oType = typeof(HardWareSpec);
                serializer = new XmlSerializer(oType);

                try
                {
                    string docString;
                    using (Stream result = ev.Result)
                    using (XmlReader reader = XmlReader.Create(result))
                    {
                        reader.ReadToFollowing("string");
                        docString = reader.ReadInnerXml().Replace("&lt;", "<").Replace("&gt;", ">");
                    }
                    StringReader textReader = new StringReader(docString);
                    HardWareSpec hw = (HardWareSpec)serializer.Deserialize(textReader);
                    if (this.hardwareInfo.SpecVersion != hw.SpecVersion)
                    {
                        this.hardwareInfo = hw;
                        this.writeHardwareInfo();
                        IsHardwareInfoAvailable = true;
                    }
                }
                catch (SerializationException) 
                { 
                }
                catch (InvalidOperationException)
                { 
                }
                catch (TargetInvocationException)
                {
                    // The request failed, for example with no network.
                }

                // This is reached for success and for the caught exception types.
                this.ActiveItemsDown();
                
            };

            wc.OpenReadAsync(new Uri(
                string.Format("http://www.lorvafen.example/getspec.asmx/GetSpec?manufacturer={0}&model={1}",
                    this.Manufacturer, this.Model), 
                UriKind.Absolute));
        }

        /// <summary>
        /// An existing VideoCameraFlashlight that is initializing or initialized is kept as it is.
        /// Any other flashlight is disposed and dropped. Idle detection is refreshed only when no
        /// flashlight existed before the call. A new flashlight is created and initialized only
        /// when LayoutRoot is set.
        /// </summary>
        public void InitializeFlashlight()
        {
            bool flashlightTypeChanged = false;

            if (flashlight != null)
            {
                if (flashlight as VideoCameraFlashlight != null)
                {
                    if (flashlight.IsInitializing() || flashlight.IsInitialized())
                    {
                        return;
                    }
                }
                flashlightTypeChanged = true;
                flashlight.DisposeFlash();
                flashlight = null;
            }

            if (!flashlightTypeChanged)
            {
                this.updateUserIdleDetectionMode();
            }

            if (layoutRoot != null)
            {
                flashlight = new VideoCameraFlashlight(layoutRoot);
                flashlight.Initialize();
            }
        }

        /// <summary>
        /// While the light is on, idle detection is disabled so the screen does not lock from
        /// inactivity; in every other case it is re-enabled.
        /// </summary>
        void updateUserIdleDetectionMode()
        {
            if (flashlight != null && flashlight.IsLightOn())
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            else
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }

        }
        /// <summary>
        /// A flashlight that is still initializing is left to finish and the call returns. If
        /// TurnOn does not light it, the flashlight is disposed and rebuilt by
        /// InitializeFlashlight, which does not turn it on, so a later call is needed. Every exit
        /// path pairs ActiveItemsUp with ActiveItemsDown.
        /// </summary>
        public void TryTurnOnLight()
        {
            ActiveItemsUp();
            if (flashlight != null)
            {
                if (flashlight.IsInitializing())
                {
                    ActiveItemsDown();
                    return;
                }

                flashlight.TurnOn();
                if (flashlight.IsLightOn())
                {
                    this.updateUserIdleDetectionMode();
                    ActiveItemsDown();
                    return;
                }
                else 
                {
                    flashlight.DisposeFlash();
                    flashlight = null;
                }
            }

            InitializeFlashlight();
            ActiveItemsDown();
        }

        /// <summary>
        /// Idle detection is refreshed even when there is no flashlight, which re-enables it.
        /// </summary>
        public void TryTurnOffLight()
        {
            if (flashlight != null)
            {
                flashlight.TurnOff();
            }
            this.updateUserIdleDetectionMode();
        }

        
        /// <summary>
        /// Sends the cached coordinate to a geocoding service and keeps the first line starting
        /// with "formatted_address". For example, the line "formatted_address" : "Main St 1, Town",
        /// splits on ':' to give "Main St 1, Town",, and splitting that on '"' yields Main St 1,
        /// Town. A matching line without quotes throws IndexOutOfRangeException, which is caught.
        /// </summary>
        public void StartLookUpLocationAddress()
        {
            this.ActiveItemsUp();
            WebClient wc = new WebClient();
            wc.OpenReadCompleted += (obj, ev) =>
            {
                try
                {
                    using (var file = new StreamReader(ev.Result))
                    {
                        string line;
                        while ((line = file.ReadLine()) != null)
                        {
                            if (line.Trim().StartsWith("\"formatted_address\""))
                            {
                                string s = line.Split(':')[1].Trim();
                                this.GeoLocationAddress = s.Split('"')[1].Trim();
                                break;
                            }
                        }
                    }
                }
                catch (SerializationException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch (TargetInvocationException)
                {
                }
                catch (IndexOutOfRangeException)
                {
                }

                this.ActiveItemsDown();
            };
            // The completion handler is attached before this check, but the request is sent only
            // when a coordinate is cached. Latitude comes first and uses the invariant culture, so
            // the decimal separator is a dot.
            GeoCoordinate gc = IsolatedStorageSettings.ApplicationSettings["GeoCoordinateCache"] as GeoCoordinate;
            if (gc != null)
            {
                wc.OpenReadAsync(new Uri(
                    string.Format("http://maps.googleapis.com/maps/api/geocode/json?latlng={0},{1}&sensor=true",
                        gc.Latitude.ToString(CultureInfo.InvariantCulture), gc.Longitude.ToString(CultureInfo.InvariantCulture)),
                    UriKind.Absolute));
            }
        }
    }
}
