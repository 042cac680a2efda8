/*
 * Builds the collections that a page binds to. The first collection is a fixed menu of categories.
 * The others are per-category lists of items that ItemDataSource looks up by name. Each Load
 * method fills its own collection the first time it finds it empty. On later calls the method asks
 * ItemDataSource for the same names again and discards what comes back, so those calls matter only
 * for what they change inside ItemDataSource. Only SampleProperty raises PropertyChanged; the
 * lists report changes through ObservableCollection's own notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SystemView
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// All thirteen collections are created here and nothing in this class assigns them again,
        /// because the setters are private. A binding made to a collection therefore stays attached
        /// to the same object, and the Load methods can read Count without a null check.
        /// </summary>
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
            this.FavoriteItems = new ObservableCollection<ItemViewModel>();
            this.StatusItems = new ObservableCollection<ItemViewModel>();
            this.HardwareItems = new ObservableCollection<ItemViewModel>();
            this.StorageItems = new ObservableCollection<ItemViewModel>();
            this.ContentsItems = new ObservableCollection<ItemViewModel>();
            this.ConnectivityItems = new ObservableCollection<ItemViewModel>();
            this.OtherDevicesItems = new ObservableCollection<ItemViewModel>();
            this.RegionItems = new ObservableCollection<ItemViewModel>();
            this.IDsItems = new ObservableCollection<ItemViewModel>();
            this.VersionsItems = new ObservableCollection<ItemViewModel>();
            this.LocationItems = new ObservableCollection<ItemViewModel>();
            this.FlashlightItems = new ObservableCollection<ItemViewModel>();
        }

        /// <summary>
        /// Holds the value behind SampleProperty; until the setter runs, the getter returns this
        /// literal.
        /// </summary>
        private string _sampleProperty = "Sample Runtime Property Value";
        /// <summary>
        /// Sample ViewModel property; this property is used in the view to display its value using a Binding
        /// </summary>
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                // The event is raised only when the value really changes, so assigning the current
                // string again causes no redundant UI update.
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        /// <summary>
        /// Menu entries built by LoadData. LineOne holds a short category name and LineTwo a
        /// one-line description of what the category shows.
        /// </summary>
        public ObservableCollection<ItemViewModel> Items { get; private set; }
        public ObservableCollection<ItemViewModel> FavoriteItems { get; private set; }
        public ObservableCollection<ItemViewModel> StatusItems { get; private set; }
        public ObservableCollection<ItemViewModel> HardwareItems { get; private set; }
        public ObservableCollection<ItemViewModel> StorageItems { get; private set; }
        public ObservableCollection<ItemViewModel> ContentsItems { get; private set; }
        public ObservableCollection<ItemViewModel> ConnectivityItems { get; private set; }
        public ObservableCollection<ItemViewModel> OtherDevicesItems { get; private set; }
        public ObservableCollection<ItemViewModel> RegionItems { get; private set; }
        public ObservableCollection<ItemViewModel> IDsItems { get; private set; }
        public ObservableCollection<ItemViewModel> VersionsItems { get; private set; }
        public ObservableCollection<ItemViewModel> LocationItems { get; private set; }
        public ObservableCollection<ItemViewModel> FlashlightItems { get; private set; }

        public void LoadData()
        {
            // The empty-check makes LoadData idempotent: the first call adds eleven entries, in
            // the order they appear on screen, and every later call leaves the list untouched
            // rather than appending eleven duplicates.
            if (this.Items.Count == 0)
            {
                this.Items.Add(new ItemViewModel() { LineOne = "status", LineTwo = "Current system status" });
                this.Items.Add(new ItemViewModel() { LineOne = "flashlight", LineTwo = "Trun on/off flashlight" });
                this.Items.Add(new ItemViewModel() { LineOne = "location", LineTwo = "Gps location, map, address" });
                this.Items.Add(new ItemViewModel() { LineOne = "hardware", LineTwo = "Model, manufacturer, capacity, resolution" });
                this.Items.Add(new ItemViewModel() { LineOne = "storage", LineTwo = "Storage capacity and usage" });
                this.Items.Add(new ItemViewModel() { LineOne = "contents", LineTwo = "Songs, videos, pictures" });
                this.Items.Add(new ItemViewModel() { LineOne = "connectivity", LineTwo = "Data, IP" });
                this.Items.Add(new ItemViewModel() { LineOne = "other devices", LineTwo = "GPS, compass, gyroscope, fm radio" });
                this.Items.Add(new ItemViewModel() { LineOne = "region", LineTwo = "Culture, language, timezone" });
                this.Items.Add(new ItemViewModel() { LineOne = "ids", LineTwo = "Device id, live id, IP" });
                this.Items.Add(new ItemViewModel() { LineOne = "versions", LineTwo = "hardware version, firmware version, os version, .NET CLR version"});
            }
        }

        public void LoadFavoriteData()
        {
            // Each key in Common.ApplicationSettings is treated as an item name, and the list
            // follows the enumeration order of Keys. Both conditions must hold. With no settings
            // the collection stays empty. Once it has entries, later calls do nothing, so a key
            // saved after the first fill does not appear, and a removed key stays listed, until
            // the collection is emptied.
            if (Common.ApplicationSettings.Count > 0 && this.FavoriteItems.Count == 0)
            {
                foreach (string key in Common.ApplicationSettings.Keys)
                {
                    FavoriteItems.Add(ItemDataSource.GetOrRefreshItemByName(key, true));
                }
            }
        }

        /// <summary>
        /// Follows the pattern shared by the Load methods below. When the list is empty, the method
        /// adds one entry per name in a fixed order. Otherwise it repeats the same lookups without
        /// touching the collection.
        /// </summary>
        public void LoadStatusData()
        {
            if (this.StatusItems.Count == 0)
            {
                // Several of these names are also requested by other Load methods: external ip by
                // the connectivity and ids lists, location service and gps location by the
                // other-devices list, and free ram by the storage list. Each of those collections
                // adds whatever ItemDataSource returns for the name.
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("local time", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("boot time", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("up time", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("wifi", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("external ip", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("location service", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("gps location", true));
                this.StatusItems.Add(ItemDataSource.GetOrRefreshItemByName("free ram", true));
            }
            else
            {
                // This branch must name exactly the same items as the branch above. A name added
                // to only one branch is either shown but never requested again, or requested again
                // but never shown.
                ItemDataSource.GetOrRefreshItemByName("local time", true);
                ItemDataSource.GetOrRefreshItemByName("boot time", true);
                ItemDataSource.GetOrRefreshItemByName("up time", true);
                ItemDataSource.GetOrRefreshItemByName("wifi", true);
                ItemDataSource.GetOrRefreshItemByName("external ip", true);
                ItemDataSource.GetOrRefreshItemByName("location service", true);
                ItemDataSource.GetOrRefreshItemByName("gps location", true);
                ItemDataSource.GetOrRefreshItemByName("free ram", true);
            }
        }

        public void LoadHardwareData()
        {
            // The first fill decides the shape of the list for the lifetime of this object. With
            // hardware info available, it holds 2 + 17 + 5 = 24 entries; without it, it holds 2 +
            // 5 = 7.
            if (this.HardwareItems.Count == 0)
            {
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("model", true));
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("manufacturer", true));
                // The seventeen detail entries are added only when SystemInfo reports hardware
                // info as available. The five entries after this block are added in either case.
                if (ItemDataSource.SystemInfo.IsHardwareInfoAvailable)
                {
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("alias", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("availability", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("network", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("battery", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("cpu", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("camera", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("video", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("memory", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("size", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("weight", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("screen", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("resolution", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("keyboard", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("sensors", true));
                    // Names such as formFactor and otherFeatures are passed as written, so any
                    // change of spelling here has to agree with the names ItemDataSource handles.
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("formFactor", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("connectivities", true));
                    this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("otherFeatures", true));
                }
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("hardware version", true));
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("device id", true));
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("total ram", true));
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("free storage", true));
                this.HardwareItems.Add(ItemDataSource.GetOrRefreshItemByName("screen resolution", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("model", true);
                ItemDataSource.GetOrRefreshItemByName("manufacturer", true);
                // The flag is read again on refresh. If it is false at the first fill and true
                // later, the seventeen detail items are requested here but never added, because
                // the list is no longer empty.
                if (ItemDataSource.SystemInfo.IsHardwareInfoAvailable)
                {
                    ItemDataSource.GetOrRefreshItemByName("alias", true);
                    ItemDataSource.GetOrRefreshItemByName("availability", true);
                    ItemDataSource.GetOrRefreshItemByName("network", true);
                    ItemDataSource.GetOrRefreshItemByName("battery", true);
                    ItemDataSource.GetOrRefreshItemByName("cpu", true);
                    ItemDataSource.GetOrRefreshItemByName("camera", true);
                    ItemDataSource.GetOrRefreshItemByName("video", true);
                    ItemDataSource.GetOrRefreshItemByName("memory", true);
                    ItemDataSource.GetOrRefreshItemByName("size", true);
                    ItemDataSource.GetOrRefreshItemByName("weight", true);
                    ItemDataSource.GetOrRefreshItemByName("screen", true);
                    ItemDataSource.GetOrRefreshItemByName("resolution", true);
                    ItemDataSource.GetOrRefreshItemByName("keyboard", true);
                    ItemDataSource.GetOrRefreshItemByName("sensors", true);
                    ItemDataSource.GetOrRefreshItemByName("formFactor", true);
                    ItemDataSource.GetOrRefreshItemByName("connectivities", true);
                    ItemDataSource.GetOrRefreshItemByName("otherFeatures", true);
                }
                ItemDataSource.GetOrRefreshItemByName("hardware version", true);
                ItemDataSource.GetOrRefreshItemByName("device id", true);
                ItemDataSource.GetOrRefreshItemByName("total ram", true);
                ItemDataSource.GetOrRefreshItemByName("free storage", true);
                ItemDataSource.GetOrRefreshItemByName("screen resolution", true);
            }
        }

        public void LoadStorageData()
        {
            // InitMediaLibrary runs before the lookups on every call, on the first fill and on
            // refresh alike, so the picture size lookup always comes after it.
            ItemDataSource.SystemInfo.InitMediaLibrary();
            if (this.StorageItems.Count == 0)
            {
                // total ram and free storage are also requested by the hardware list, and free ram
                // by the status list. The same name can therefore be looked up from several pages.
                this.StorageItems.Add(ItemDataSource.GetOrRefreshItemByName("total ram", true));
                this.StorageItems.Add(ItemDataSource.GetOrRefreshItemByName("free ram", true));
                this.StorageItems.Add(ItemDataSource.GetOrRefreshItemByName("free storage", true));
                this.StorageItems.Add(ItemDataSource.GetOrRefreshItemByName("picture size", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("total ram", true);
                ItemDataSource.GetOrRefreshItemByName("free ram", true);
                ItemDataSource.GetOrRefreshItemByName("free storage", true);
                ItemDataSource.GetOrRefreshItemByName("picture size", true);
            }
        }

        public void LoadContentsData()
        {
            // As in LoadStorageData, the media library is initialised before any of the picture
            // and music lookups below, whichever branch runs.
            ItemDataSource.SystemInfo.InitMediaLibrary();
            if (this.ContentsItems.Count == 0)
            {
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("pictures", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("albums", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("saved pictures", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("songs", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("playlists", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("genres", true));
                this.ContentsItems.Add(ItemDataSource.GetOrRefreshItemByName("artists", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("pictures", true);
                ItemDataSource.GetOrRefreshItemByName("albums", true);
                ItemDataSource.GetOrRefreshItemByName("saved pictures", true);
                ItemDataSource.GetOrRefreshItemByName("songs", true);
                ItemDataSource.GetOrRefreshItemByName("playlists", true);
                ItemDataSource.GetOrRefreshItemByName("genres", true);
                ItemDataSource.GetOrRefreshItemByName("artists", true);
            }
        }

        public void LoadConnectivityData()
        {
            // Holds three entries after the first fill. external ip is also part of the status and
            // ids lists.
            if (this.ConnectivityItems.Count == 0)
            {
                this.ConnectivityItems.Add(ItemDataSource.GetOrRefreshItemByName("data enable", true));
                this.ConnectivityItems.Add(ItemDataSource.GetOrRefreshItemByName("connection interface", true));
                this.ConnectivityItems.Add(ItemDataSource.GetOrRefreshItemByName("external ip", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("data enable", true);
                ItemDataSource.GetOrRefreshItemByName("connection interface", true);
                ItemDataSource.GetOrRefreshItemByName("external ip", true);
            }
        }

        public void LoadOtherDevicesData()
        {
            // location service and gps location are shared with the status list, and gps location
            // also with the location list. The four fm entries are requested together and listed
            // in this order.
            if (this.OtherDevicesItems.Count == 0)
            {
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("location service", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("gps location", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("accelerometer", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("fm radio region", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("fm frequency", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("fm power mode", true));
                this.OtherDevicesItems.Add(ItemDataSource.GetOrRefreshItemByName("fm signal strength", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("location service", true);
                ItemDataSource.GetOrRefreshItemByName("gps location", true);
                ItemDataSource.GetOrRefreshItemByName("accelerometer", true);
                ItemDataSource.GetOrRefreshItemByName("fm radio region", true);
                ItemDataSource.GetOrRefreshItemByName("fm frequency", true);
                ItemDataSource.GetOrRefreshItemByName("fm power mode", true);
                ItemDataSource.GetOrRefreshItemByName("fm signal strength", true);
            }
        }

        public void LoadRegionData()
        {
            // local time also appears in the status list. Refreshing this page therefore requests
            // it again, independently of LoadStatusData.
            if (this.RegionItems.Count == 0)
            {
                this.RegionItems.Add(ItemDataSource.GetOrRefreshItemByName("device culture", true));
                this.RegionItems.Add(ItemDataSource.GetOrRefreshItemByName("display language", true));
                this.RegionItems.Add(ItemDataSource.GetOrRefreshItemByName("region format", true));
                this.RegionItems.Add(ItemDataSource.GetOrRefreshItemByName("local time", true));
                this.RegionItems.Add(ItemDataSource.GetOrRefreshItemByName("time zone", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("device culture", true);
                ItemDataSource.GetOrRefreshItemByName("display language", true);
                ItemDataSource.GetOrRefreshItemByName("region format", true);
                ItemDataSource.GetOrRefreshItemByName("local time", true);
                ItemDataSource.GetOrRefreshItemByName("time zone", true);
            }
        }

        public void LoadIDsData()
        {
            // Three identifier entries. device id is also in the hardware list and external ip in
            // the status and connectivity lists.
            if (this.IDsItems.Count == 0)
            {
                this.IDsItems.Add(ItemDataSource.GetOrRefreshItemByName("device id", true));
                this.IDsItems.Add(ItemDataSource.GetOrRefreshItemByName("live id", true));
                this.IDsItems.Add(ItemDataSource.GetOrRefreshItemByName("external ip", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("device id", true);
                ItemDataSource.GetOrRefreshItemByName("live id", true);
                ItemDataSource.GetOrRefreshItemByName("external ip", true);
            }
        }

        public void LoadVersionsData()
        {
            // hardware version is shared with the hardware list. The remaining three version
            // entries are requested only from here.
            if (this.VersionsItems.Count == 0)
            {
                this.VersionsItems.Add(ItemDataSource.GetOrRefreshItemByName("hardware version", true));
                this.VersionsItems.Add(ItemDataSource.GetOrRefreshItemByName("firmware version", true));
                this.VersionsItems.Add(ItemDataSource.GetOrRefreshItemByName("os version", true));
                this.VersionsItems.Add(ItemDataSource.GetOrRefreshItemByName(".net clr version", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("hardware version", true);
                ItemDataSource.GetOrRefreshItemByName("firmware version", true);
                ItemDataSource.GetOrRefreshItemByName("os version", true);
                ItemDataSource.GetOrRefreshItemByName(".net clr version", true);
            }
        }
        public void LoadLocationData()
        {
            // Three entries, in display order. gps location is requested first, ahead of the
            // address and map entries.
            if (this.LocationItems.Count == 0)
            {
                this.LocationItems.Add(ItemDataSource.GetOrRefreshItemByName("gps location", true));
                this.LocationItems.Add(ItemDataSource.GetOrRefreshItemByName("approx address", true));
                this.LocationItems.Add(ItemDataSource.GetOrRefreshItemByName("area map", true));
            }
            else
            {
                ItemDataSource.GetOrRefreshItemByName("gps location", true);
                ItemDataSource.GetOrRefreshItemByName("approx address", true);
                ItemDataSource.GetOrRefreshItemByName("area map", true);
            }
        }

        public void LoadFlashlightData()
        {
            // Unlike the other Load methods, this one has no refresh branch. Once the list holds
            // its single entry, later calls make no request to ItemDataSource.
            if (this.FlashlightItems.Count == 0)
            {
                this.FlashlightItems.Add(ItemDataSource.GetOrRefreshItemByName("flashlight", true));
            }
        }

        /// <summary>
        /// Raised only by the SampleProperty setter, through NotifyPropertyChanged. Additions to
        /// the collections are reported by the collections themselves, not through this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify the App that a property has changed.
        private void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a subscriber removed between the null
            // test and the call cannot turn the call into a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
