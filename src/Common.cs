using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls.Maps;

namespace SystemView
{
    /// <summary>
    /// Helpers shared by all pages: the favourites and their file, the stored settings reset on
    /// launch, the star images, the one shared area map, the isolated-storage cleanup and the
    /// magic frame ad reminder.
    /// </summary>
    public static class Common
    {
        // The app's own files in the isolated store: the favourites (one name a line),
        // SystemInfoData's hardware spec cache and IsolatedStorageSettings' values.
        private const string FavoriteFile = "Favorite.data";
        private const string HardwareFile = "Hardware.data";
        private const string ApplicationSettingsFile = "__ApplicationSettings";

        private const string MagicFrameInfo = "MagicFrameInfo";

        // The same zoom as the z=14 of SystemInfoData.GPSLocationMapLink.
        private const double MapZoomLevel = 14;

        private const string StarOnImage = "/Images/star.on.png";
        private const string StarOffImage = "/Images/star.off.png";

        private static Dictionary<string, string> applicationSettings = new Dictionary<string, string>();

        /// <summary>
        /// The favourites: item name -> "true". Every key is taken as an item name by
        /// MainViewModel.LoadFavoriteData, so nothing else may be stored here.
        /// </summary>
        public static Dictionary<string, string> ApplicationSettings
        {
            get { return applicationSettings; }
        }

        private static Map areaMap;

        /// <summary>
        /// The one map of the app. It is moved into whichever list container shows the area map
        /// item (see ContainerLoaded).
        /// </summary>
        public static Map AreaMap
        {
            get
            {
                if (areaMap == null)
                {
                    areaMap = new Map();
                }
                return areaMap;
            }
        }

        /// <summary>
        /// Gets the stored favourite value of an item, or defaultValue when it is not a favourite.
        /// </summary>
        public static string GetValueFromApplicationSettings(string name, string defaultValue)
        {
            string value;
            if (applicationSettings.TryGetValue(name, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Rewrites the favourites file with the names in ApplicationSettings.
        /// </summary>
        public static void WriteFavorite()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FavoriteFile)))
            {
                foreach (string name in applicationSettings.Keys)
                {
                    writer.WriteLine(name);
                }
            }
        }

        /// <summary>
        /// Adds every name in the favourites file to ApplicationSettings. Without a file (first
        /// start) nothing is added.
        /// </summary>
        public static void ReadFavorite()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FavoriteFile))
                {
                    return;
                }
                using (var reader = new StreamReader(store.OpenFile(FavoriteFile, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                        {
                            // The indexer rather than Add: on activation the names may still be
                            // in memory.
                            applicationSettings[line] = ItemDataSource.True;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run on launch, before ReadFavorite. Makes sure every stored setting that the code reads
        /// with the indexer exists, marks the flashlight off, empties the favourites and hands the
        /// stored location permission to SystemInfo.
        /// </summary>
        public static void ResetValueOfApplicationSettings()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            // The keys are made before SystemInfo is first touched below: that starts the data
            // source, whose timers and items read them.
            if (!settings.Contains(ItemDataSource.GeoCoordinateCache))
            {
                settings[ItemDataSource.GeoCoordinateCache] = null;
            }
            if (!settings.Contains(ItemDataSource.GeoLocationAddressCache))
            {
                settings[ItemDataSource.GeoLocationAddressCache] = null;
            }
            if (!settings.Contains(ItemDataSource.LocationServiceAllowed))
            {
                settings[ItemDataSource.LocationServiceAllowed] = false;
            }
            // True until MainPage has shown the first-start notification.
            if (!settings.Contains(ItemDataSource.Notification))
            {
                settings[ItemDataSource.Notification] = true;
            }

            // A new process starts with the lamp off, whatever was stored when the app ended.
            settings[ItemDataSource.FlashlightStatus] = "Off";

            applicationSettings.Clear();

            ItemDataSource.SystemInfo.LocationServiceAllowed = (bool)settings[ItemDataSource.LocationServiceAllowed];
        }

        /// <summary>
        /// Shows the star of a list item: on for a favourite, off otherwise.
        /// </summary>
        /// <param name="star">The item template's star Image; its DataContext is the item.</param>
        public static void StarLoaded(object star)
        {
            Image image = (Image)star;
            ItemViewModel item = image.DataContext as ItemViewModel;
            // The favourites list holds null for a stored name the data source does not know.
            if (item == null)
            {
                return;
            }

            string path = item.LineThree == ItemDataSource.True ? StarOnImage : StarOffImage;
            image.Source = new BitmapImage(new Uri(path, UriKind.Relative));
        }

        /// <summary>
        /// Toggles the favourite state of the star's item and redraws the star.
        /// </summary>
        /// <param name="star">The tapped star Image; its DataContext is the item.</param>
        /// <param name="collection">The list the star's page shows. The item instance is shared
        /// with it, so it needs no change of its own.</param>
        public static void AddOrRemoveFromFavorite(object star, ObservableCollection<ItemViewModel> collection)
        {
            ItemViewModel item = ((FrameworkElement)star).DataContext as ItemViewModel;
            if (item == null)
            {
                return;
            }

            if (item.LineThree == ItemDataSource.True)
            {
                applicationSettings.Remove(item.LineOne);
                item.LineThree = ItemDataSource.False;
                App.ViewModel.FavoriteItems.Remove(item);
            }
            else
            {
                applicationSettings[item.LineOne] = ItemDataSource.True;
                item.LineThree = ItemDataSource.True;
                if (!App.ViewModel.FavoriteItems.Contains(item))
                {
                    App.ViewModel.FavoriteItems.Add(item);
                }
            }

            StarLoaded(star);
        }

        /// <summary>
        /// Centres the map on the coordinate at the app's zoom level.
        /// </summary>
        public static void SetView(Map map, GeoCoordinate coordinate)
        {
            map.SetView(coordinate, MapZoomLevel);
        }

        /// <summary>
        /// Called when a list item's container is loaded. The area map item gets the shared map,
        /// taken from the container that showed it before; other items are left as they are.
        /// </summary>
        public static void ContainerLoaded(Grid container)
        {
            LocationMapViewModel item = container.DataContext as LocationMapViewModel;
            if (item == null)
            {
                return;
            }

            // An element can have only one parent, so the map leaves its old container first.
            Panel parent = AreaMap.Parent as Panel;
            if (parent != null)
            {
                parent.Children.Remove(AreaMap);
            }
            container.Children.Add(AreaMap);
            SetView(AreaMap, item.LocationCoordinate);
        }

        /// <summary>
        /// Visible becomes Collapsed and Collapsed becomes Visible.
        /// </summary>
        public static Visibility NegatedVisibility(Visibility visibility)
        {
            return visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Waits the given seconds, then deletes every file in the isolated-storage root that is
        /// not one of the app's own data files. What it deletes are the recordings the video
        /// camera leaves behind, since the flashlight lights the lamp by recording video.
        /// </summary>
        public static void CleanStorageRoot(int seconds)
        {
            Thread.Sleep(seconds * 1000);

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string fileName in store.GetFileNames("*"))
                {
                    if (fileName == HardwareFile || fileName == FavoriteFile || fileName == ApplicationSettingsFile)
                    {
                        continue;
                    }
                    try
                    {
                        store.DeleteFile(fileName);
                    }
                    catch (IsolatedStorageException)
                    {
                        // Still in use (the camera may be recording): left for the next cleanup.
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Stores the user's answer to the magic frame ad: null when it was installed (never show
        /// again), or the time the user asked to be reminded later.
        /// </summary>
        public static void WriteMagicFrameInfo(string dateTime)
        {
            IsolatedStorageSettings.ApplicationSettings[MagicFrameInfo] = dateTime;
        }

        /// <summary>
        /// Whether the magic frame ad is to show: when nothing was answered yet, or a day after
        /// the user asked to be reminded later; never once it was installed.
        /// </summary>
        public static bool IsMagicFrameAdDue()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (!settings.Contains(MagicFrameInfo))
            {
                return true;
            }

            object value = settings[MagicFrameInfo];
            if (value == null)
            {
                return false;
            }

            // Written with DateTime.Now.ToString(), so it is read back with the current culture.
            DateTime askedLater;
            if (!DateTime.TryParse(value.ToString(), out askedLater))
            {
                return true;
            }
            return askedLater.AddDays(1) <= DateTime.Now;
        }
    }
}
