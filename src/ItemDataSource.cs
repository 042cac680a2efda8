/*
 * Keeps one cached view-model for each named system-info entry and keeps the changing ones
 * current. A static constructor creates the single SystemInfoData, subscribes to its
 * PropertyChanged event and starts three thread-pool timers. The timers ask it to update the
 * clock, Wi-Fi and free RAM values, and to restart location and accelerometer reading. When
 * SystemInfoData reports a change, the handler queues work on the UI dispatcher. That work calls
 * GetOrRefreshItemByName with isRefresh false, which copies the new value into the cached item's
 * LineTwo, reloads the hardware list, or raises CheckProgressBarStatus. The same string constants
 * serve as display titles, as keys for the per-item setting read into LineThree, and as the
 * property names the handler matches.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace SystemView
{
    /// <summary>
    /// Provides the sample item displayed on system info service.
    /// </summary>
    public class ItemDataSource
    {
        /// <summary>
        /// Constants for display item name
        /// </summary>
        public const string
            BootTime = "boot time",
            UpTime = "up time",
            WIFI = "wifi",
            LocationService = "location service",
            FreeRamCapacity = "free ram",
            ExternalIP = "external ip",
            GPSLocation = "gps location",
            GPSLocationMap = "area map",
            GPSLocationAddress = "approx address",
            Model = "model",
            Manufacturer = "manufacturer",
            HardwareVersion = "hardware version",
            PhoneDeviceID = "device id",
            RamCapacity = "total ram",
            ExternalAvailableStorage = "free storage",
            ScreenResolution = "screen resolution",
            PicturesSize = "picture size",
            Albums = "albums",
            Artists = "artists",
            Genres = "genres",
            Pictures = "pictures",
            Playlists = "playlists",
            SavedPictures = "saved pictures",
            Songs = "songs",
            DataEnable = "data enable",
            ConnectionInterface = "connection interface",
            Accelerometer = "accelerometer",
            FMRadioRegion = "fm radio region",
            FMRadioFrequency = "fm frequency",
            FMRadioPowerMode = "fm power mode",
            FMRadioSignalStrength = "fm signal strength",
            DeviceCulture = "device culture",
            DisplayLanguage = "display language",
            RegionFormat = "region format",
            LocalTime = "local time",
            TimeZone = "time zone",
            LiveID = "live id",
            FirmwareVersion = "firmware version",
            OSVersion = "os version",
            NETCLRVersion = ".net clr version",
            Alias = "alias",
            Availability = "availability",
            Network = "network",
            Battery = "battery",
            CPU = "cpu",
            Camera = "camera",
            Video = "video",
            Memory = "memory",
            Size = "size",
            Weight = "weight",
            Screen = "screen",
            Resolution = "resolution",
            Keyboard = "keyboard",
            Sensors = "sensors",
            FormFactor = "formFactor",
            Connectivities = "connectivities",
            OtherFeatures = "otherFeatures",
            Flashlight = "flashlight",
            CachedData = "(cached data)",
            NoData = "no data",
            Unknown = "unknown",
            True = "true",
            False = "false";
        /// <summary>
        /// Constants for application setting key name
        /// </summary>
        public const string
            HardwareInfo = "HardwareInfo",
            ProgressBar = "ProgressBar",
            IsPoppedUp = "IsPoppedUp",
            LocationServiceAllowed = "LocationServiceAllowed",
            GeoCoordinateCache = "GeoCoordinateCache",
            GeoLocationAddressCache = "GeoLocationAddressCache",
            FlashlightStatus = "FlashlightStatus",
            Notification = "Notification";
        /// <summary>
        /// Create new instance of ItemViewModel class for each display item on system info service and set their initial properties
        /// </summary>
        private static ItemViewModel
            itemBootTime, itemUpTime, itemWIFIStatus, itemLocationServiceStatus, itemFreeMemory, itemExternalIP,
            itemGPSLocation, itemModel, itemManufacturer, itemHardwareVersion, itemDeviceID, itemStorageCapacity,
            itemDeviceAvailableStorage, itemScreenResolution, itemPicturesSize, itemNumberOfAlbums, itemNumberOfArtists,
            itemNumberOfGenres, itemNumberOfPictures, itemNumberOfPlaylists, itemNumberOfSavedPictures, itemNumberOfSongs,
            itemDataEnable, itemConnectionInterface, itemAccelerometerState, itemFMRadioCurrentRegion, itemFMRadioFrequency, itemFMRadioPowerMode,
            itemFMRadioSignalStrength, itemDeviceCulture, itemDisplayLanguage, itemRegionFormat, itemLocalTime, itemTimeZone,
            itemLiveID, itemFirmwareVersion, itemOSVersion, itemNETCLRVersion, itemAlias, itemAvailability, itemNetwork, itemBattery,
            itemCPU, itemCamera, itemVideo, itemMemory, itemSize, itemWeight, itemScreen, itemResolution, itemKeyboard,
            itemSensors, itemFormFactor, itemConnectivities, itemOtherFeatures, itemGPSLocationAddress;

        /// <summary>
        /// Has its own type because the map entry carries a coordinate and three visibility values
        /// besides the three text lines. Only the GPSLocationMap case creates or updates it, and it
        /// stays null until that case first runs.
        /// </summary>
        private static LocationMapViewModel
            itemGPSLocationMap;

        /// <summary>
        /// Unlike the other items, its LineTwo comes from the FlashlightStatus entry in
        /// isolated-storage application settings, not from SystemInfoData.
        /// </summary>
        private static FlashlightViewModel
            itemFlashlight;

        /// <summary>
        /// The one SystemInfoData shared by every item, the timer callbacks and the change handler.
        /// The static constructor assigns it before anything else, and the SystemInfo property
        /// hands out the same instance.
        /// </summary>
        private static SystemInfoData systemInfo;

        /// <summary>
        /// Kept in static fields so the timers stay reachable, because an unreferenced
        /// System.Threading.Timer can be garbage-collected and stop firing. The public properties
        /// also let other code change or dispose them. Their callbacks run on thread-pool threads,
        /// not on the UI thread.
        /// </summary>
        private static System.Threading.Timer timeTimer, refreshTimer, serviceTimer;

        /// <summary>
        /// Provides system system info data for all ItemViewModel instance that use it
        /// </summary>
        public static SystemInfoData SystemInfo { get { return systemInfo; } }

        /// <summary>
        /// Gets the item for LocalTime, UpTime from SystemInfo class every second
        /// </summary>
        public static System.Threading.Timer TimeTimer { get { return ItemDataSource.timeTimer; } }

        /// <summary>
        /// Gets the item for WIFI and FreeRamCapacity from SystemInfo class every 5 second
        /// </summary>
        public static System.Threading.Timer RefreshTimer { get { return ItemDataSource.refreshTimer; } }

        /// <summary>
        /// Starts the location service and the accelerometer reading every minute
        /// </summary>
        public static System.Threading.Timer ServiceTimer { get { return ItemDataSource.serviceTimer; } }

        /// <summary>
        /// Creates the single instance of SystemInfoData class to provides system info data for all.
        /// </summary>
        static ItemDataSource()
        {
            // The static constructor runs once, before the first use of any non-constant static
            // member. Reading one of the const strings alone does not trigger it, because
            // constants are compiled into the caller. SystemInfoData must exist first, because the
            // subscription, every timer callback and every case of GetOrRefreshItemByName
            // dereference it.
            systemInfo = new SystemInfoData();
            // The handler is attached before the timers are created, so changes caused by their
            // first ticks reach it. The timers then fire on fixed schedules. The time timer first
            // fires at 1000 ms and then every 1000 ms. The refresh timer first fires at 2000 ms
            // and then every 5000 ms, which gives 2 s, 7 s, 12 s and so on. The service timer
            // first fires at 5000 ms and then every 60000 ms, which gives 5 s, 65 s, 125 s and so
            // on.
            SystemInfo.PropertyChanged += new PropertyChangedEventHandler(systemInfo_PropertyChanged);
            //TimeTimer
            timeTimer = new System.Threading.Timer(startTimer, null, 1000, 1000);
            //RefreshTimer
            refreshTimer = new System.Threading.Timer(startRefreshTimer, null, 2000, 5000);
            //ServiceTimer, every minute after the first five seconds
            serviceTimer = new System.Threading.Timer(startService, null, 5000, 60000);
        }

        /// <summary>
        /// Gets the display item on system info service with the specified name parameter and isRefresh to refresh that item too. 
        /// </summary>
        /// <param name="name">Name of the display item. Constant should be used to avoid incorrect spelling.</param>
        /// <param name="isRefresh">true to refresh properties of display item before return an instance; otherwise, false.</param>
        /// <returns>An instance of ItemViewModel with the specified name is returned.</returns>
        public static ItemViewModel GetOrRefreshItemByName(string name, bool isRefresh)
        {
            // The switch compares the name with the constants as exact, case-sensitive strings.
            // "Boot Time" or a null name matches no case and reaches the default branch. Each case
            // follows one pattern. If the field is null, the item is created whatever isRefresh
            // says. If it exists and isRefresh is true, both LineTwo and LineThree are re-read. If
            // isRefresh is false, only the live entries re-read LineTwo, and the rest come back
            // unchanged. The same instance is returned on every call, so later updates reach every
            // holder of it.
            switch (name)
            {
                // Boot time has no else branch, so calls with isRefresh false, including any from
                // the change handler, return the item untouched. Its value changes only when a
                // caller asks for a refresh.
                case BootTime:
                    // A null field means the first request for this name. Creation happens here
                    // whether or not isRefresh is set, so the flag only matters from the second
                    // call on.
                    if (itemBootTime == null)
                    {
                        // LineOne is the constant itself, so the displayed title and the lookup
                        // name are the same string. LineThree is read from the application setting
                        // stored under that same name, with the False constant as the second
                        // argument.
                        itemBootTime = new ItemViewModel()
                        {
                            LineOne = BootTime,
                            LineTwo = systemInfo.BootTime,
                            LineThree = Common.GetValueFromApplicationSettings(BootTime, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        // On refresh, the value is re-read from SystemInfoData together with the
                        // setting below. LineOne never changes once the item is created.
                        itemBootTime.LineTwo = systemInfo.BootTime;
                        // The setting is re-read only on this path. A setting saved later
                        // therefore shows up only after a call with isRefresh true.
                        itemBootTime.LineThree = Common.GetValueFromApplicationSettings(BootTime, False);
                    }
                    // The cached instance is returned on both paths. Callers that keep it see
                    // later property changes without calling again.
                    return itemBootTime;
                // Up time is a live entry. The time timer asks SystemInfoData to update it every
                // second, and the resulting "up time" property change is routed back here through
                // myUpdateUpTime with isRefresh false.
                case UpTime:
                    if (itemUpTime == null)
                    {
                        itemUpTime = new ItemViewModel()
                        {
                            LineOne = UpTime,
                            LineTwo = systemInfo.UpTime,
                            LineThree = Common.GetValueFromApplicationSettings(UpTime, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        // Both lines are re-read when the caller forces a refresh.
                        itemUpTime.LineTwo = systemInfo.UpTime;
                        itemUpTime.LineThree = Common.GetValueFromApplicationSettings(UpTime, False);
                    }
                    else
                        itemUpTime.LineTwo = systemInfo.UpTime;
                    // After the else branch below runs, LineTwo holds the latest SystemInfoData
                    // value while LineThree keeps whatever it last had.
                    return itemUpTime;
                // Wi-Fi is live. The refresh timer asks for an update every 5 s (first at 2 s),
                // and the "wifi" property change comes back here through myUpdateWIFI.
                case WIFI:
                    if (itemWIFIStatus == null)
                    {
                        itemWIFIStatus = new ItemViewModel()
                        {
                            LineOne = WIFI,
                            LineTwo = systemInfo.WIFIStatus,
                            LineThree = Common.GetValueFromApplicationSettings(WIFI, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemWIFIStatus.LineTwo = systemInfo.WIFIStatus;
                        itemWIFIStatus.LineThree = Common.GetValueFromApplicationSettings(WIFI, False);
                    }
                    else
                        itemWIFIStatus.LineTwo = systemInfo.WIFIStatus;
                    // The same object is returned whichever of the three branches ran.
                    return itemWIFIStatus;
                // Location status is live. A "location service" property change queues
                // myUpdateLocationStatus, which calls this case with isRefresh false so that only
                // LineTwo is copied.
                case LocationService:
                    if (itemLocationServiceStatus == null)
                    {
                        itemLocationServiceStatus = new ItemViewModel()
                        {
                            LineOne = LocationService,
                            LineTwo = systemInfo.LocationServiceStatus,
                            LineThree = Common.GetValueFromApplicationSettings(LocationService, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemLocationServiceStatus.LineTwo = systemInfo.LocationServiceStatus;
                        itemLocationServiceStatus.LineThree = Common.GetValueFromApplicationSettings(LocationService, False);
                    }
                    else
                        itemLocationServiceStatus.LineTwo = systemInfo.LocationServiceStatus;
                    return itemLocationServiceStatus;
                // The constant's value is "free ram", but the value comes from
                // systemInfo.FreeMemory into the itemFreeMemory field. Keep these three names
                // paired when editing. The refresh timer updates it every 5 s.
                case FreeRamCapacity:
                    if (itemFreeMemory == null)
                    {
                        itemFreeMemory = new ItemViewModel()
                        {
                            LineOne = FreeRamCapacity,
                            LineTwo = systemInfo.FreeMemory,
                            LineThree = Common.GetValueFromApplicationSettings(FreeRamCapacity, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFreeMemory.LineTwo = systemInfo.FreeMemory;
                        itemFreeMemory.LineThree = Common.GetValueFromApplicationSettings(FreeRamCapacity, False);
                    }
                    else
                        itemFreeMemory.LineTwo = systemInfo.FreeMemory;
                    return itemFreeMemory;
                // The external IP has no timer of its own here. It changes only when
                // SystemInfoData raises an "external ip" change, which queues myExternalIP, or
                // when a caller forces a refresh.
                case ExternalIP:
                    if (itemExternalIP == null)
                    {
                        itemExternalIP = new ItemViewModel()
                        {
                            LineOne = ExternalIP,
                            LineTwo = systemInfo.ExternalIP,
                            LineThree = Common.GetValueFromApplicationSettings(ExternalIP, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemExternalIP.LineTwo = systemInfo.ExternalIP;
                        itemExternalIP.LineThree = Common.GetValueFromApplicationSettings(ExternalIP, False);
                    }
                    else
                        itemExternalIP.LineTwo = systemInfo.ExternalIP;
                    return itemExternalIP;
                // A "gps location" change refreshes this item, then the map item, then the address
                // item, in that order, through myGPSLocation.
                case GPSLocation:
                    if (itemGPSLocation == null)
                    {
                        itemGPSLocation = new ItemViewModel()
                        {
                            LineOne = GPSLocation,
                            LineTwo = systemInfo.GPSLocation,
                            LineThree = Common.GetValueFromApplicationSettings(GPSLocation, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemGPSLocation.LineTwo = systemInfo.GPSLocation;
                        itemGPSLocation.LineThree = Common.GetValueFromApplicationSettings(GPSLocation, False);
                    }
                    else
                        itemGPSLocation.LineTwo = systemInfo.GPSLocation;
                    return itemGPSLocation;
                // Model is static data, like every entry from here through NETCLRVersion that
                // lacks an else branch. No timer or handler path updates it, so it changes only on
                // a forced refresh.
                case Model:
                    if (itemModel == null)
                    {
                        itemModel = new ItemViewModel()
                        {
                            LineOne = Model,
                            LineTwo = systemInfo.Model,
                            LineThree = Common.GetValueFromApplicationSettings(Model, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemModel.LineTwo = systemInfo.Model;
                        itemModel.LineThree = Common.GetValueFromApplicationSettings(Model, False);
                    }
                    return itemModel;
                // Static entry: it is only re-read when isRefresh is true.
                case Manufacturer:
                    if (itemManufacturer == null)
                    {
                        itemManufacturer = new ItemViewModel()
                        {
                            LineOne = Manufacturer,
                            LineTwo = systemInfo.Manufacturer,
                            LineThree = Common.GetValueFromApplicationSettings(Manufacturer, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemManufacturer.LineTwo = systemInfo.Manufacturer;
                        itemManufacturer.LineThree = Common.GetValueFromApplicationSettings(Manufacturer, False);
                    }
                    return itemManufacturer;
                // Static entry: calls with isRefresh false return the existing item as is.
                case HardwareVersion:
                    if (itemHardwareVersion == null)
                    {
                        itemHardwareVersion = new ItemViewModel()
                        {
                            LineOne = HardwareVersion,
                            LineTwo = systemInfo.HardwareVersion,
                            LineThree = Common.GetValueFromApplicationSettings(HardwareVersion, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemHardwareVersion.LineTwo = systemInfo.HardwareVersion;
                        itemHardwareVersion.LineThree = Common.GetValueFromApplicationSettings(HardwareVersion, False);
                    }
                    return itemHardwareVersion;
                // The case label is the constant whose value is "device id", but the source
                // property is systemInfo.DeviceID and the field is itemDeviceID.
                case PhoneDeviceID:
                    if (itemDeviceID == null)
                    {
                        itemDeviceID = new ItemViewModel()
                        {
                            LineOne = PhoneDeviceID,
                            LineTwo = systemInfo.DeviceID,
                            LineThree = Common.GetValueFromApplicationSettings(PhoneDeviceID, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemDeviceID.LineTwo = systemInfo.DeviceID;
                        itemDeviceID.LineThree = Common.GetValueFromApplicationSettings(PhoneDeviceID, False);
                    }
                    return itemDeviceID;
                // Titled "total ram" through the RamCapacity constant, yet it reads
                // systemInfo.StorageCapacity into itemStorageCapacity. The three names differ, so
                // any change must keep them matched.
                case RamCapacity:
                    if (itemStorageCapacity == null)
                    {
                        itemStorageCapacity = new ItemViewModel()
                        {
                            LineOne = RamCapacity,
                            LineTwo = systemInfo.StorageCapacity,
                            LineThree = Common.GetValueFromApplicationSettings(RamCapacity, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemStorageCapacity.LineTwo = systemInfo.StorageCapacity;
                        itemStorageCapacity.LineThree = Common.GetValueFromApplicationSettings(RamCapacity, False);
                    }
                    return itemStorageCapacity;
                // The "free storage" entry reads systemInfo.DeviceAvailableStorage. It is not
                // live, so the figure stays as first read until a forced refresh.
                case ExternalAvailableStorage:
                    if (itemDeviceAvailableStorage == null)
                    {
                        itemDeviceAvailableStorage = new ItemViewModel()
                        {
                            LineOne = ExternalAvailableStorage,
                            LineTwo = systemInfo.DeviceAvailableStorage,
                            LineThree = Common.GetValueFromApplicationSettings(ExternalAvailableStorage, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemDeviceAvailableStorage.LineTwo = systemInfo.DeviceAvailableStorage;
                        itemDeviceAvailableStorage.LineThree = Common.GetValueFromApplicationSettings(ExternalAvailableStorage, False);
                    }
                    return itemDeviceAvailableStorage;
                // This entry reads systemInfo.ScreenResolution. It is a separate item from the
                // Resolution case further down, which reads HardwareInfo.Resolution, and each has
                // its own cache field and setting key.
                case ScreenResolution:
                    if (itemScreenResolution == null)
                    {
                        itemScreenResolution = new ItemViewModel()
                        {
                            LineOne = ScreenResolution,
                            LineTwo = systemInfo.ScreenResolution,
                            LineThree = Common.GetValueFromApplicationSettings(ScreenResolution, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemScreenResolution.LineTwo = systemInfo.ScreenResolution;
                        itemScreenResolution.LineThree = Common.GetValueFromApplicationSettings(ScreenResolution, False);
                    }
                    return itemScreenResolution;
                // Static entry, read from systemInfo.PicturesSize on creation and on forced
                // refresh only.
                case PicturesSize:
                    if (itemPicturesSize == null)
                    {
                        itemPicturesSize = new ItemViewModel()
                        {
                            LineOne = PicturesSize,
                            LineTwo = systemInfo.PicturesSize,
                            LineThree = Common.GetValueFromApplicationSettings(PicturesSize, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemPicturesSize.LineTwo = systemInfo.PicturesSize;
                        itemPicturesSize.LineThree = Common.GetValueFromApplicationSettings(PicturesSize, False);
                    }
                    return itemPicturesSize;
                // The media counts from Albums through Songs come from the NumberOf properties of
                // SystemInfoData. No handler case covers them, so new counts appear only on a
                // forced refresh.
                case Albums:
                    if (itemNumberOfAlbums == null)
                    {
                        itemNumberOfAlbums = new ItemViewModel()
                        {
                            LineOne = Albums,
                            LineTwo = systemInfo.NumberOfAlbums,
                            LineThree = Common.GetValueFromApplicationSettings(Albums, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfAlbums.LineTwo = systemInfo.NumberOfAlbums;
                        itemNumberOfAlbums.LineThree = Common.GetValueFromApplicationSettings(Albums, False);
                    }
                    return itemNumberOfAlbums;
                // Artist count: same pattern as albums, with no live update path.
                case Artists:
                    if (itemNumberOfArtists == null)
                    {
                        itemNumberOfArtists = new ItemViewModel()
                        {
                            LineOne = Artists,
                            LineTwo = systemInfo.NumberOfArtists,
                            LineThree = Common.GetValueFromApplicationSettings(Artists, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfArtists.LineTwo = systemInfo.NumberOfArtists;
                        itemNumberOfArtists.LineThree = Common.GetValueFromApplicationSettings(Artists, False);
                    }
                    return itemNumberOfArtists;
                // Genre count: same pattern, refreshed only with isRefresh true.
                case Genres:
                    if (itemNumberOfGenres == null)
                    {
                        itemNumberOfGenres = new ItemViewModel()
                        {
                            LineOne = Genres,
                            LineTwo = systemInfo.NumberOfGenres,
                            LineThree = Common.GetValueFromApplicationSettings(Genres, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfGenres.LineTwo = systemInfo.NumberOfGenres;
                        itemNumberOfGenres.LineThree = Common.GetValueFromApplicationSettings(Genres, False);
                    }
                    return itemNumberOfGenres;
                // Picture count, read from systemInfo.NumberOfPictures. It is kept apart from the
                // saved-pictures count below.
                case Pictures:
                    if (itemNumberOfPictures == null)
                    {
                        itemNumberOfPictures = new ItemViewModel()
                        {
                            LineOne = Pictures,
                            LineTwo = systemInfo.NumberOfPictures,
                            LineThree = Common.GetValueFromApplicationSettings(Pictures, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfPictures.LineTwo = systemInfo.NumberOfPictures;
                        itemNumberOfPictures.LineThree = Common.GetValueFromApplicationSettings(Pictures, False);
                    }
                    return itemNumberOfPictures;
                // Playlist count: static pattern.
                case Playlists:
                    if (itemNumberOfPlaylists == null)
                    {
                        itemNumberOfPlaylists = new ItemViewModel()
                        {
                            LineOne = Playlists,
                            LineTwo = systemInfo.NumberOfPlaylists,
                            LineThree = Common.GetValueFromApplicationSettings(Playlists, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfPlaylists.LineTwo = systemInfo.NumberOfPlaylists;
                        itemNumberOfPlaylists.LineThree = Common.GetValueFromApplicationSettings(Playlists, False);
                    }
                    return itemNumberOfPlaylists;
                // Saved-picture count: its own field, setting key and SystemInfoData property.
                case SavedPictures:
                    if (itemNumberOfSavedPictures == null)
                    {
                        itemNumberOfSavedPictures = new ItemViewModel()
                        {
                            LineOne = SavedPictures,
                            LineTwo = systemInfo.NumberOfSavedPictures,
                            LineThree = Common.GetValueFromApplicationSettings(SavedPictures, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfSavedPictures.LineTwo = systemInfo.NumberOfSavedPictures;
                        itemNumberOfSavedPictures.LineThree = Common.GetValueFromApplicationSettings(SavedPictures, False);
                    }
                    return itemNumberOfSavedPictures;
                // Song count: the last of the media counts, same pattern.
                case Songs:
                    if (itemNumberOfSongs == null)
                    {
                        itemNumberOfSongs = new ItemViewModel()
                        {
                            LineOne = Songs,
                            LineTwo = systemInfo.NumberOfSongs,
                            LineThree = Common.GetValueFromApplicationSettings(Songs, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNumberOfSongs.LineTwo = systemInfo.NumberOfSongs;
                        itemNumberOfSongs.LineThree = Common.GetValueFromApplicationSettings(Songs, False);
                    }
                    return itemNumberOfSongs;
                // The data-enable state is not in the handler's switch, so it changes only on a
                // forced refresh.
                case DataEnable:
                    if (itemDataEnable == null)
                    {
                        itemDataEnable = new ItemViewModel()
                        {
                            LineOne = DataEnable,
                            LineTwo = systemInfo.DataEnable,
                            LineThree = Common.GetValueFromApplicationSettings(DataEnable, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemDataEnable.LineTwo = systemInfo.DataEnable;
                        itemDataEnable.LineThree = Common.GetValueFromApplicationSettings(DataEnable, False);
                    }
                    return itemDataEnable;
                // The connection interface is likewise only re-read on a forced refresh.
                case ConnectionInterface:
                    if (itemConnectionInterface == null)
                    {
                        itemConnectionInterface = new ItemViewModel()
                        {
                            LineOne = ConnectionInterface,
                            LineTwo = systemInfo.ConnectionInterface,
                            LineThree = Common.GetValueFromApplicationSettings(ConnectionInterface, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemConnectionInterface.LineTwo = systemInfo.ConnectionInterface;
                        itemConnectionInterface.LineThree = Common.GetValueFromApplicationSettings(ConnectionInterface, False);
                    }
                    return itemConnectionInterface;
                // The accelerometer entry is live. The service timer restarts reading every
                // minute, and each "accelerometer" property change comes back here through
                // myAccelerometer with isRefresh false.
                case Accelerometer:
                    if (itemAccelerometerState == null)
                    {
                        itemAccelerometerState = new ItemViewModel()
                        {
                            LineOne = Accelerometer,
                            LineTwo = systemInfo.AccelerometerState,
                            LineThree = Common.GetValueFromApplicationSettings(Accelerometer, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemAccelerometerState.LineTwo = systemInfo.AccelerometerState;
                        itemAccelerometerState.LineThree = Common.GetValueFromApplicationSettings(Accelerometer, False);
                    }
                    else
                        itemAccelerometerState.LineTwo = systemInfo.AccelerometerState;
                    // On the else path only LineTwo changes, so the handler's frequent calls do
                    // not re-read the setting.
                    return itemAccelerometerState;
                // The four FM radio entries (region, frequency, power mode, signal strength) are
                // static here. None has a handler case, so each updates only on a forced refresh.
                case FMRadioRegion:
                    if (itemFMRadioCurrentRegion == null)
                    {
                        itemFMRadioCurrentRegion = new ItemViewModel()
                        {
                            LineOne = FMRadioRegion,
                            LineTwo = systemInfo.FMRadioCurrentRegion,
                            LineThree = Common.GetValueFromApplicationSettings(FMRadioRegion, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFMRadioCurrentRegion.LineTwo = systemInfo.FMRadioCurrentRegion;
                        itemFMRadioCurrentRegion.LineThree = Common.GetValueFromApplicationSettings(FMRadioRegion, False);
                    }
                    return itemFMRadioCurrentRegion;
                // FM frequency: static pattern.
                case FMRadioFrequency:
                    if (itemFMRadioFrequency == null)
                    {
                        itemFMRadioFrequency = new ItemViewModel()
                        {
                            LineOne = FMRadioFrequency,
                            LineTwo = systemInfo.FMRadioFrequency,
                            LineThree = Common.GetValueFromApplicationSettings(FMRadioFrequency, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFMRadioFrequency.LineTwo = systemInfo.FMRadioFrequency;
                        itemFMRadioFrequency.LineThree = Common.GetValueFromApplicationSettings(FMRadioFrequency, False);
                    }
                    return itemFMRadioFrequency;
                // FM power mode: static pattern.
                case FMRadioPowerMode:
                    if (itemFMRadioPowerMode == null)
                    {
                        itemFMRadioPowerMode = new ItemViewModel()
                        {
                            LineOne = FMRadioPowerMode,
                            LineTwo = systemInfo.FMRadioPowerMode,
                            LineThree = Common.GetValueFromApplicationSettings(FMRadioPowerMode, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFMRadioPowerMode.LineTwo = systemInfo.FMRadioPowerMode;
                        itemFMRadioPowerMode.LineThree = Common.GetValueFromApplicationSettings(FMRadioPowerMode, False);
                    }
                    return itemFMRadioPowerMode;
                // FM signal strength: static pattern. It shows the value read at creation or at
                // the last forced refresh.
                case FMRadioSignalStrength:
                    if (itemFMRadioSignalStrength == null)
                    {
                        itemFMRadioSignalStrength = new ItemViewModel()
                        {
                            LineOne = FMRadioSignalStrength,
                            LineTwo = systemInfo.FMRadioSignalStrength,
                            LineThree = Common.GetValueFromApplicationSettings(FMRadioSignalStrength, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFMRadioSignalStrength.LineTwo = systemInfo.FMRadioSignalStrength;
                        itemFMRadioSignalStrength.LineThree = Common.GetValueFromApplicationSettings(FMRadioSignalStrength, False);
                    }
                    return itemFMRadioSignalStrength;
                // The device culture, display language and region format entries are static and
                // re-read only on a forced refresh.
                case DeviceCulture:
                    if (itemDeviceCulture == null)
                    {
                        itemDeviceCulture = new ItemViewModel()
                        {
                            LineOne = DeviceCulture,
                            LineTwo = systemInfo.DeviceCulture,
                            LineThree = Common.GetValueFromApplicationSettings(DeviceCulture, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemDeviceCulture.LineTwo = systemInfo.DeviceCulture;
                        itemDeviceCulture.LineThree = Common.GetValueFromApplicationSettings(DeviceCulture, False);
                    }
                    return itemDeviceCulture;
                // Display language: static pattern.
                case DisplayLanguage:
                    if (itemDisplayLanguage == null)
                    {
                        itemDisplayLanguage = new ItemViewModel()
                        {
                            LineOne = DisplayLanguage,
                            LineTwo = systemInfo.DisplayLanguage,
                            LineThree = Common.GetValueFromApplicationSettings(DisplayLanguage, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemDisplayLanguage.LineTwo = systemInfo.DisplayLanguage;
                        itemDisplayLanguage.LineThree = Common.GetValueFromApplicationSettings(DisplayLanguage, False);
                    }
                    return itemDisplayLanguage;
                // Region format: static pattern.
                case RegionFormat:
                    if (itemRegionFormat == null)
                    {
                        itemRegionFormat = new ItemViewModel()
                        {
                            LineOne = RegionFormat,
                            LineTwo = systemInfo.RegionFormat,
                            LineThree = Common.GetValueFromApplicationSettings(RegionFormat, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemRegionFormat.LineTwo = systemInfo.RegionFormat;
                        itemRegionFormat.LineThree = Common.GetValueFromApplicationSettings(RegionFormat, False);
                    }
                    return itemRegionFormat;
                // The constant's value is "local time", but the value comes from systemInfo.Time.
                // The time timer updates it every second, and the "local time" change returns here
                // through myUpdateLocalTime.
                case LocalTime:
                    if (itemLocalTime == null)
                    {
                        itemLocalTime = new ItemViewModel()
                        {
                            LineOne = LocalTime,
                            LineTwo = systemInfo.Time,
                            LineThree = Common.GetValueFromApplicationSettings(LocalTime, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemLocalTime.LineTwo = systemInfo.Time;
                        itemLocalTime.LineThree = Common.GetValueFromApplicationSettings(LocalTime, False);
                    }
                    else
                        itemLocalTime.LineTwo = systemInfo.Time;
                    return itemLocalTime;
                // The time zone is not live. A change on the device shows only after a forced
                // refresh, even though local time is updated every second.
                case TimeZone:
                    if (itemTimeZone == null)
                    {
                        itemTimeZone = new ItemViewModel()
                        {
                            LineOne = TimeZone,
                            LineTwo = systemInfo.TimeZone,
                            LineThree = Common.GetValueFromApplicationSettings(TimeZone, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemTimeZone.LineTwo = systemInfo.TimeZone;
                        itemTimeZone.LineThree = Common.GetValueFromApplicationSettings(TimeZone, False);
                    }
                    return itemTimeZone;
                // Static entry, read from systemInfo.LiveID.
                case LiveID:
                    if (itemLiveID == null)
                    {
                        itemLiveID = new ItemViewModel()
                        {
                            LineOne = LiveID,
                            LineTwo = systemInfo.LiveID,
                            LineThree = Common.GetValueFromApplicationSettings(LiveID, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemLiveID.LineTwo = systemInfo.LiveID;
                        itemLiveID.LineThree = Common.GetValueFromApplicationSettings(LiveID, False);
                    }
                    return itemLiveID;
                // The firmware, OS and CLR version entries are static and read once unless a
                // refresh is forced.
                case FirmwareVersion:
                    if (itemFirmwareVersion == null)
                    {
                        itemFirmwareVersion = new ItemViewModel()
                        {
                            LineOne = FirmwareVersion,
                            LineTwo = systemInfo.FirmwareVersion,
                            LineThree = Common.GetValueFromApplicationSettings(FirmwareVersion, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFirmwareVersion.LineTwo = systemInfo.FirmwareVersion;
                        itemFirmwareVersion.LineThree = Common.GetValueFromApplicationSettings(FirmwareVersion, False);
                    }
                    return itemFirmwareVersion;
                // OS version: static pattern.
                case OSVersion:
                    if (itemOSVersion == null)
                    {
                        itemOSVersion = new ItemViewModel()
                        {
                            LineOne = OSVersion,
                            LineTwo = systemInfo.OSVersion,
                            LineThree = Common.GetValueFromApplicationSettings(OSVersion, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemOSVersion.LineTwo = systemInfo.OSVersion;
                        itemOSVersion.LineThree = Common.GetValueFromApplicationSettings(OSVersion, False);
                    }
                    return itemOSVersion;
                // Runtime version: static pattern. Its constant's value begins with a dot, so
                // callers should use the constant rather than retype the string.
                case NETCLRVersion:
                    if (itemNETCLRVersion == null)
                    {
                        itemNETCLRVersion = new ItemViewModel()
                        {
                            LineOne = NETCLRVersion,
                            LineTwo = systemInfo.NETCLRVersion,
                            LineThree = Common.GetValueFromApplicationSettings(NETCLRVersion, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNETCLRVersion.LineTwo = systemInfo.NETCLRVersion;
                        itemNETCLRVersion.LineThree = Common.GetValueFromApplicationSettings(NETCLRVersion, False);
                    }
                    return itemNETCLRVersion;
                // From Alias through OtherFeatures, values come from the nested
                // systemInfo.HardwareInfo object. That object must be non-null whenever one of
                // these cases runs, or the member access throws NullReferenceException. A
                // "HardwareInfo" property change reloads the hardware list through myHardwareData
                // instead of calling these cases directly.
                case Alias:
                    if (itemAlias == null)
                    {
                        itemAlias = new ItemViewModel()
                        {
                            LineOne = Alias,
                            LineTwo = systemInfo.HardwareInfo.Alias,
                            LineThree = Common.GetValueFromApplicationSettings(Alias, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemAlias.LineTwo = systemInfo.HardwareInfo.Alias;
                        itemAlias.LineThree = Common.GetValueFromApplicationSettings(Alias, False);
                    }
                    return itemAlias;
                // Hardware availability, read from HardwareInfo.Availability.
                case Availability:
                    if (itemAvailability == null)
                    {
                        itemAvailability = new ItemViewModel()
                        {
                            LineOne = Availability,
                            LineTwo = systemInfo.HardwareInfo.Availability,
                            LineThree = Common.GetValueFromApplicationSettings(Availability, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemAvailability.LineTwo = systemInfo.HardwareInfo.Availability;
                        itemAvailability.LineThree = Common.GetValueFromApplicationSettings(Availability, False);
                    }
                    return itemAvailability;
                // Hardware network entry. It is separate from the Wi-Fi and connection-interface
                // items, which read top-level SystemInfoData properties.
                case Network:
                    if (itemNetwork == null)
                    {
                        itemNetwork = new ItemViewModel()
                        {
                            LineOne = Network,
                            LineTwo = systemInfo.HardwareInfo.Network,
                            LineThree = Common.GetValueFromApplicationSettings(Network, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemNetwork.LineTwo = systemInfo.HardwareInfo.Network;
                        itemNetwork.LineThree = Common.GetValueFromApplicationSettings(Network, False);
                    }
                    return itemNetwork;
                // Hardware battery entry: static pattern.
                case Battery:
                    if (itemBattery == null)
                    {
                        itemBattery = new ItemViewModel()
                        {
                            LineOne = Battery,
                            LineTwo = systemInfo.HardwareInfo.Battery,
                            LineThree = Common.GetValueFromApplicationSettings(Battery, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemBattery.LineTwo = systemInfo.HardwareInfo.Battery;
                        itemBattery.LineThree = Common.GetValueFromApplicationSettings(Battery, False);
                    }
                    return itemBattery;
                // Hardware CPU entry: static pattern.
                case CPU:
                    if (itemCPU == null)
                    {
                        itemCPU = new ItemViewModel()
                        {
                            LineOne = CPU,
                            LineTwo = systemInfo.HardwareInfo.CPU,
                            LineThree = Common.GetValueFromApplicationSettings(CPU, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemCPU.LineTwo = systemInfo.HardwareInfo.CPU;
                        itemCPU.LineThree = Common.GetValueFromApplicationSettings(CPU, False);
                    }
                    return itemCPU;
                // Hardware camera entry: static pattern.
                case Camera:
                    if (itemCamera == null)
                    {
                        itemCamera = new ItemViewModel()
                        {
                            LineOne = Camera,
                            LineTwo = systemInfo.HardwareInfo.Camera,
                            LineThree = Common.GetValueFromApplicationSettings(Camera, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemCamera.LineTwo = systemInfo.HardwareInfo.Camera;
                        itemCamera.LineThree = Common.GetValueFromApplicationSettings(Camera, False);
                    }
                    return itemCamera;
                // Hardware video entry: static pattern.
                case Video:
                    if (itemVideo == null)
                    {
                        itemVideo = new ItemViewModel()
                        {
                            LineOne = Video,
                            LineTwo = systemInfo.HardwareInfo.Video,
                            LineThree = Common.GetValueFromApplicationSettings(Video, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemVideo.LineTwo = systemInfo.HardwareInfo.Video;
                        itemVideo.LineThree = Common.GetValueFromApplicationSettings(Video, False);
                    }
                    return itemVideo;
                // Hardware memory entry. It is distinct from the "total ram" and "free ram" items
                // above.
                case Memory:
                    if (itemMemory == null)
                    {
                        itemMemory = new ItemViewModel()
                        {
                            LineOne = Memory,
                            LineTwo = systemInfo.HardwareInfo.Memory,
                            LineThree = Common.GetValueFromApplicationSettings(Memory, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemMemory.LineTwo = systemInfo.HardwareInfo.Memory;
                        itemMemory.LineThree = Common.GetValueFromApplicationSettings(Memory, False);
                    }
                    return itemMemory;
                // Hardware size entry: static pattern.
                case Size:
                    if (itemSize == null)
                    {
                        itemSize = new ItemViewModel()
                        {
                            LineOne = Size,
                            LineTwo = systemInfo.HardwareInfo.Size,
                            LineThree = Common.GetValueFromApplicationSettings(Size, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemSize.LineTwo = systemInfo.HardwareInfo.Size;
                        itemSize.LineThree = Common.GetValueFromApplicationSettings(Size, False);
                    }
                    return itemSize;
                // Hardware weight entry: static pattern.
                case Weight:
                    if (itemWeight == null)
                    {
                        itemWeight = new ItemViewModel()
                        {
                            LineOne = Weight,
                            LineTwo = systemInfo.HardwareInfo.Weight,
                            LineThree = Common.GetValueFromApplicationSettings(Weight, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemWeight.LineTwo = systemInfo.HardwareInfo.Weight;
                        itemWeight.LineThree = Common.GetValueFromApplicationSettings(Weight, False);
                    }
                    return itemWeight;
                // Hardware screen entry: static pattern.
                case Screen:
                    if (itemScreen == null)
                    {
                        itemScreen = new ItemViewModel()
                        {
                            LineOne = Screen,
                            LineTwo = systemInfo.HardwareInfo.Screen,
                            LineThree = Common.GetValueFromApplicationSettings(Screen, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemScreen.LineTwo = systemInfo.HardwareInfo.Screen;
                        itemScreen.LineThree = Common.GetValueFromApplicationSettings(Screen, False);
                    }
                    return itemScreen;
                // Hardware resolution, read from HardwareInfo.Resolution. It does not share a
                // cache with the ScreenResolution case.
                case Resolution:
                    if (itemResolution == null)
                    {
                        itemResolution = new ItemViewModel()
                        {
                            LineOne = Resolution,
                            LineTwo = systemInfo.HardwareInfo.Resolution,
                            LineThree = Common.GetValueFromApplicationSettings(Resolution, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemResolution.LineTwo = systemInfo.HardwareInfo.Resolution;
                        itemResolution.LineThree = Common.GetValueFromApplicationSettings(Resolution, False);
                    }
                    return itemResolution;
                // Hardware keyboard entry: static pattern.
                case Keyboard:
                    if (itemKeyboard == null)
                    {
                        itemKeyboard = new ItemViewModel()
                        {
                            LineOne = Keyboard,
                            LineTwo = systemInfo.HardwareInfo.Keyboard,
                            LineThree = Common.GetValueFromApplicationSettings(Keyboard, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemKeyboard.LineTwo = systemInfo.HardwareInfo.Keyboard;
                        itemKeyboard.LineThree = Common.GetValueFromApplicationSettings(Keyboard, False);
                    }
                    return itemKeyboard;
                // Hardware sensors entry: static pattern.
                case Sensors:
                    if (itemSensors == null)
                    {
                        itemSensors = new ItemViewModel()
                        {
                            LineOne = Sensors,
                            LineTwo = systemInfo.HardwareInfo.Sensors,
                            LineThree = Common.GetValueFromApplicationSettings(Sensors, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemSensors.LineTwo = systemInfo.HardwareInfo.Sensors;
                        itemSensors.LineThree = Common.GetValueFromApplicationSettings(Sensors, False);
                    }
                    return itemSensors;
                // The constant's value here is camel-cased ("formFactor"), unlike most display
                // constants, so lookups must use the constant.
                case FormFactor:
                    if (itemFormFactor == null)
                    {
                        itemFormFactor = new ItemViewModel()
                        {
                            LineOne = FormFactor,
                            LineTwo = systemInfo.HardwareInfo.FormFactor,
                            LineThree = Common.GetValueFromApplicationSettings(FormFactor, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemFormFactor.LineTwo = systemInfo.HardwareInfo.FormFactor;
                        itemFormFactor.LineThree = Common.GetValueFromApplicationSettings(FormFactor, False);
                    }
                    return itemFormFactor;
                // Hardware connectivities entry, also with a camel-cased constant value shared
                // with OtherFeatures below.
                case Connectivities:
                    if (itemConnectivities == null)
                    {
                        itemConnectivities = new ItemViewModel()
                        {
                            LineOne = Connectivities,
                            LineTwo = systemInfo.HardwareInfo.Connectivities,
                            LineThree = Common.GetValueFromApplicationSettings(Connectivities, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemConnectivities.LineTwo = systemInfo.HardwareInfo.Connectivities;
                        itemConnectivities.LineThree = Common.GetValueFromApplicationSettings(Connectivities, False);
                    }
                    return itemConnectivities;
                // The last HardwareInfo-backed entry. Like the others in this group, it changes
                // only on a forced refresh.
                case OtherFeatures:
                    if (itemOtherFeatures == null)
                    {
                        itemOtherFeatures = new ItemViewModel()
                        {
                            LineOne = OtherFeatures,
                            LineTwo = systemInfo.HardwareInfo.OtherFeatures,
                            LineThree = Common.GetValueFromApplicationSettings(OtherFeatures, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemOtherFeatures.LineTwo = systemInfo.HardwareInfo.OtherFeatures;
                        itemOtherFeatures.LineThree = Common.GetValueFromApplicationSettings(OtherFeatures, False);
                    }
                    return itemOtherFeatures;
                // The address entry is live and reachable from two handler paths. A "gps location"
                // change (through myGPSLocation) and an "approx address" change (through
                // myGPSLocationAddress) both call it with isRefresh false.
                case GPSLocationAddress:
                    if (itemGPSLocationAddress == null)
                    {
                        itemGPSLocationAddress = new ItemViewModel()
                        {
                            LineOne = GPSLocationAddress,
                            LineTwo = systemInfo.GeoLocationAddress,
                            LineThree = Common.GetValueFromApplicationSettings(GPSLocationAddress, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        itemGPSLocationAddress.LineTwo = systemInfo.GeoLocationAddress;
                        itemGPSLocationAddress.LineThree = Common.GetValueFromApplicationSettings(GPSLocationAddress, False);
                    }
                    else
                        itemGPSLocationAddress.LineTwo = systemInfo.GeoLocationAddress;
                    return itemGPSLocationAddress;
                // The map entry is the one LocationMapViewModel. Besides the text lines, it tracks
                // the coordinate and three visibility values. On every path these five values are
                // set together, so the map and prompt never reflect different availability
                // readings.
                case GPSLocationMap:
                    if (itemGPSLocationMap == null)
                    {
                        // MapVisibility takes GeoLocationCoordinateAvailable directly.
                        // PromptVisibility takes what Common.NegatedVisibility derives from the
                        // same value. CacheVisibility takes the cache-availability flag.
                        itemGPSLocationMap = new LocationMapViewModel()
                        {
                            LineOne = GPSLocationMap,
                            LineTwo = systemInfo.GPSLocationMapLink,
                            LineThree = Common.GetValueFromApplicationSettings(GPSLocationMap, False),
                            LocationCoordinate = systemInfo.GeoCoordinateInfo,
                            MapVisibility = systemInfo.GeoLocationCoordinateAvailable,
                            PromptVisibility = Common.NegatedVisibility(systemInfo.GeoLocationCoordinateAvailable),
                            CacheVisibility = systemInfo.GeoLocationCoordinateCacheAvailable
                        };
                    }
                    else if (isRefresh)
                    {
                        // The forced-refresh path re-reads the link, the setting, the coordinate
                        // and all three visibility values.
                        itemGPSLocationMap.LineTwo = systemInfo.GPSLocationMapLink;
                        itemGPSLocationMap.LineThree = Common.GetValueFromApplicationSettings(GPSLocationMap, False);
                        itemGPSLocationMap.LocationCoordinate = systemInfo.GeoCoordinateInfo;
                        itemGPSLocationMap.MapVisibility = systemInfo.GeoLocationCoordinateAvailable;
                        itemGPSLocationMap.PromptVisibility = Common.NegatedVisibility(systemInfo.GeoLocationCoordinateAvailable);
                        itemGPSLocationMap.CacheVisibility = systemInfo.GeoLocationCoordinateCacheAvailable;
                    }
                    else
                    {
                        // The else path matches the refresh path except that LineThree is left
                        // alone, so handler-driven updates from myGPSLocation don't touch the
                        // setting.
                        itemGPSLocationMap.LineTwo = systemInfo.GPSLocationMapLink;
                        itemGPSLocationMap.LocationCoordinate = systemInfo.GeoCoordinateInfo;
                        itemGPSLocationMap.MapVisibility = systemInfo.GeoLocationCoordinateAvailable;
                        itemGPSLocationMap.PromptVisibility = Common.NegatedVisibility(systemInfo.GeoLocationCoordinateAvailable);
                        itemGPSLocationMap.CacheVisibility = systemInfo.GeoLocationCoordinateCacheAvailable;
                    }
                    // The declared return type is ItemViewModel, so returning the
                    // LocationMapViewModel here compiles only if that class derives from
                    // ItemViewModel. Callers need a cast to reach the map members.
                    return itemGPSLocationMap;
                // The flashlight state is read from isolated-storage application settings under
                // the FlashlightStatus key. Its indexer throws KeyNotFoundException if that key is
                // absent, so the setting must exist before this case first runs. A null stored
                // value would throw on ToString.
                case Flashlight:
                    if (itemFlashlight == null)
                    {
                        itemFlashlight = new FlashlightViewModel()
                        {
                            LineOne = Flashlight,
                            LineTwo = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings[FlashlightStatus].ToString(),
                            LineThree = Common.GetValueFromApplicationSettings(Flashlight, False)
                        };
                    }
                    else if (isRefresh)
                    {
                        // There is no else branch and no handler case for the flashlight, so a new
                        // status appears only on a forced refresh.
                        itemFlashlight.LineTwo = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings[FlashlightStatus].ToString();
                        itemFlashlight.LineThree = Common.GetValueFromApplicationSettings(Flashlight, False);
                    }
                    return itemFlashlight;
                // Reached by unknown or null names, and by constants without a case, such as the
                // settings keys, NoData, Unknown, True and False. Callers must handle the null
                // result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Start refreshing SystemInfo only for UpTime and LocalTime every one second
        /// </summary>
        /// <param name="state">Refreshing state data for timer</param>
        private static void startTimer(object state)
        {
            // This runs on a thread-pool thread once a second. It only asks SystemInfoData to
            // update. Any view-model change arrives later through the property-changed handler's
            // dispatcher hop.
            systemInfo.UpdateLocalTime();
            systemInfo.UpdateUpTime();
        }

        /// <summary>
        /// Start refreshing SystemInfo for WIFI, FreeMemory properties every five second
        /// </summary>
        /// <param name="state">Refreshing state data for timer</param>
        private static void startRefreshTimer(object state)
        {
            // Called every 5 s after an initial 2 s delay. The resulting "wifi" and "free ram"
            // changes are routed through the handler.
            systemInfo.UpdateWIFIStatus();
            systemInfo.UpdateFreeRamCapacity();
        }

        /// <summary>
        /// Start the location service and the accelerometer reading on each refreshing period.
        /// </summary>
        /// <param name="state">Refreshing state data for timer</param>
        private static void startService(object state)
        {
            // Called at 5 s and then every 60 s. It restarts both services each time, so their
            // readings feed the "location service", "gps location" and "accelerometer" changes the
            // handler listens for.
            systemInfo.StartLocationService();
            systemInfo.StartAccelerometerReading();
        }

        /// <summary>
        /// Start refreshing a new data for location service based on its availability.
        /// </summary>
        private static void myUpdateLocationStatus()
        {
            // Runs on the UI thread via the dispatcher. With isRefresh false only LineTwo is
            // updated, or the item is created if it did not exist yet.
            GetOrRefreshItemByName(LocationService, false);
        }

        /// <summary>
        /// Start refreshing new location coordinates,
        /// Also refreshing Maps and the GeoLocationAddress.
        /// </summary>
        private static void myGPSLocation()
        {
            // A coordinate change updates the coordinate text first, then the map's link,
            // coordinate and visibility values, then the address text.
            GetOrRefreshItemByName(GPSLocation, false);
            // The map case's else branch copies all coordinate-related values, so this call keeps
            // the map in step with the new position.
            GetOrRefreshItemByName(GPSLocationMap, false);
            // The address is also re-read here because it follows the coordinate, even though it
            // has its own "approx address" change path.
            GetOrRefreshItemByName(GPSLocationAddress, false);
        }

        /// <summary>
        /// Start refreshing new GeoLocation.Address.
        /// </summary>
        private static void myGPSLocationAddress()
        {
            // Runs when SystemInfoData reports an address change on its own, for example one that
            // arrives after the coordinate change.
            GetOrRefreshItemByName(GPSLocationAddress, false);
        }

        /// <summary>
        /// Start refreshing new external IP
        /// </summary>
        private static void myExternalIP()
        {
            // Queued by the "external ip" handler case. It is the only live update path for this
            // item.
            GetOrRefreshItemByName(ExternalIP, false);
        }

        /// <summary>
        /// Queued by the "accelerometer" handler case. It copies the latest accelerometer state
        /// into the cached item's LineTwo on the UI thread.
        /// </summary>
        private static void myAccelerometer()
        {
            GetOrRefreshItemByName(Accelerometer, false);
        }

        /// <summary>
        /// Start refreshing ItemsCollection first by clearing all items, and then load all items again with a new data.
        /// </summary>
        private static void myHardwareData()
        {
            // The collection is emptied before it is rebuilt, so after a "HardwareInfo" change the
            // list holds only what LoadHardwareData adds.
            App.ViewModel.HardwareItems.Clear();
            App.ViewModel.LoadHardwareData();
        }

        /// <summary>
        /// Raised on the main thread to check the progress bar status
        /// </summary>
        public static event Action CheckProgressBarStatus;
        /// <summary>
        /// Only reached through the dispatcher, so subscribers of CheckProgressBarStatus are always
        /// invoked on the UI thread.
        /// </summary>
        private static void myCheckProgressBarStatus()
        {
            // With no subscribers the event is null and nothing happens.
            if (CheckProgressBarStatus != null)
            {
                CheckProgressBarStatus();
            }
        }

        /// <summary>
        /// Re-Initialize the location service
        /// </summary>
        private static void myCheckLocationService()
        {
            // A change to the "IsPoppedUp" property restarts the location service outside the
            // one-minute service timer schedule.
            SystemInfo.StartLocationService();
        }

        /// <summary>
        /// Receives every PropertyChanged from SystemInfoData. Each matched case hands its work to
        /// Deployment.Current.Dispatcher.BeginInvoke, which queues it for the UI thread and returns
        /// at once. This means view models are only touched on the UI thread, whichever thread
        /// raised the event. Property names with no case are ignored.
        /// </summary>
        private static void systemInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched against this class's display and settings constants.
            // Changing a constant's string value therefore changes which SystemInfoData
            // notification it answers to, as well as the title shown and the settings key used.
            switch (e.PropertyName)
            {
                // Location status change: only the status item is updated.
                case LocationService:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myUpdateLocationStatus();
                    });
                    break;
                // A coordinate change fans out to the coordinate, map and address items.
                case GPSLocation:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myGPSLocation();
                    });
                    break;
                // Address-only change: only the address item is updated.
                case GPSLocationAddress:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myGPSLocationAddress();
                    });
                    break;
                // External IP change.
                case ExternalIP:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myExternalIP();
                    });
                    break;
                // Uses the HardwareInfo settings-key constant as a property name. The whole
                // hardware list is cleared and reloaded rather than individual items being
                // updated.
                case HardwareInfo:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myHardwareData();
                    });
                    break;
                // Wi-Fi change, normally caused by the 5-second refresh timer.
                case WIFI:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myUpdateWIFI();
                    });
                    break;
                // Free RAM change, also from the refresh timer.
                case FreeRamCapacity:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myUpdateFreeRam();
                    });
                    break;
                // Local time change, normally once per second from the time timer.
                case LocalTime:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myUpdateLocalTime();
                    });
                    break;
                // Up time change, also once per second.
                case UpTime:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myUpdateUpTime();
                    });
                    break;
                // Accelerometer change, following the readings started by the service timer.
                case Accelerometer:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myAccelerometer();
                    });
                    break;
                // A "ProgressBar" change raises the public CheckProgressBarStatus event on the UI
                // thread.
                case ProgressBar:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myCheckProgressBarStatus();
                    });
                    break;
                // An "IsPoppedUp" change restarts the location service.
                case IsPoppedUp:
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        myCheckLocationService();
                    });
                    break;
            }
        }

        /// <summary>
        /// Copies the new local time into LineTwo, creating the item on first use.
        /// </summary>
        private static void myUpdateLocalTime()
        {
            GetOrRefreshItemByName(LocalTime, false);
        }

        /// <summary>
        /// Copies the new up time into LineTwo.
        /// </summary>
        private static void myUpdateUpTime()
        {
            GetOrRefreshItemByName(UpTime, false);
        }

        /// <summary>
        /// Copies the new Wi-Fi status into LineTwo.
        /// </summary>
        private static void myUpdateWIFI()
        {
            GetOrRefreshItemByName(WIFI, false);
        }

        /// <summary>
        /// Copies the new free-memory value into LineTwo of the "free ram" item.
        /// </summary>
        private static void myUpdateFreeRam()
        {
            GetOrRefreshItemByName(FreeRamCapacity, false);
        }
    }
}
