// Stand-in for the Windows Phone platform: the app's settings store (System.IO.IsolatedStorage.IsolatedStorageSettings) and the media library (Microsoft.Xna.Framework.Media), read from the device profile's media folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// A dictionary kept in the file "__ApplicationSettings" of the app's isolated store: loaded on
    /// first use, saved when the app deactivates or closes. Holds strings, bools and GeoCoordinates.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (FileName)
                {
                    if (applicationSettings == null)
                        applicationSettings = Load();
                    return applicationSettings;
                }
            }
        }

        /// <summary>A new start of the app reads the file again.</summary>
        internal static void Reset()
        {
            lock (FileName)
                applicationSettings = null;
        }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        public bool Contains(string key)
        {
            lock (values)
                return values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            lock (values)
                return values.Remove(key);
        }

        public void Save()
        {
            var lines = new List<string>();
            lock (values)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    GeoCoordinate gc = pair.Value as GeoCoordinate;
                    if (pair.Value == null)
                        lines.Add(pair.Key + "\tnull\t");
                    else if (pair.Value is bool)
                        lines.Add(pair.Key + "\tbool\t" + pair.Value);
                    else if (gc != null)
                        lines.Add(pair.Key + "\tgeo\t" + string.Join(";", new[] { gc.Latitude, gc.Longitude, gc.Altitude }.Select(d => d.ToString("R", CultureInfo.InvariantCulture))));
                    else
                        lines.Add(pair.Key + "\tstring\t" + pair.Value.ToString().Replace("\r", "\\r").Replace("\n", "\\n"));
                }
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FileName)))
                foreach (string line in lines)
                    writer.WriteLine(line);
        }

        private static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return settings;
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(new[] { '\t' }, 3);
                        if (parts.Length < 3)
                            continue;
                        if (parts[1] == "bool")
                            settings.values[parts[0]] = bool.Parse(parts[2]);
                        else if (parts[1] == "geo")
                        {
                            double[] v = parts[2].Split(';').Select(d => double.Parse(d, CultureInfo.InvariantCulture)).ToArray();
                            settings.values[parts[0]] = new GeoCoordinate(v[0], v[1], v[2]);
                        }
                        else if (parts[1] == "string")
                            settings.values[parts[0]] = parts[2].Replace("\\n", "\n").Replace("\\r", "\r");
                        else
                            settings.values[parts[0]] = null;
                    }
                }
            }
            return settings;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Picture
    {
        private readonly string path;

        internal Picture(string path)
        {
            this.path = path;
        }

        public Stream GetImage()
        {
            return File.OpenRead(path);
        }
    }

    public sealed class MediaCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        internal MediaCollection(IEnumerable<T> items)
        {
            this.items = items.ToList();
        }

        public int Count { get { return items.Count; } }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The profile's "MediaFolder": Pictures/ and Saved Pictures/ hold picture files,
    /// Music/Genre/Artist/Album/ holds songs, Playlists/ one file a playlist. Without it the library is empty.
    /// </summary>
    public sealed class MediaLibrary
    {
        private readonly string root;

        public MediaLibrary()
        {
            if (PhoneStub.DeviceProfile.Has("MediaFolder"))
                root = Path.Combine(PhoneStub.DeviceProfile.Directory, PhoneStub.DeviceProfile.Get("MediaFolder"));
        }

        public MediaCollection<Picture> Pictures { get { return new MediaCollection<Picture>(Files("Pictures").Select(f => new Picture(f))); } }
        public MediaCollection<Picture> SavedPictures { get { return new MediaCollection<Picture>(Files("Saved Pictures").Select(f => new Picture(f))); } }
        public MediaCollection<string> Songs { get { return new MediaCollection<string>(Files("Music")); } }
        public MediaCollection<string> Albums { get { return Folders(3); } }
        public MediaCollection<string> Artists { get { return Folders(2); } }
        public MediaCollection<string> Genres { get { return Folders(1); } }
        public MediaCollection<string> Playlists { get { return new MediaCollection<string>(Files("Playlists")); } }

        private IEnumerable<string> Files(string folder)
        {
            string path = root == null ? null : Path.Combine(root, folder);
            return Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>Distinct names at a depth of Music/Genre/Artist/Album: 1 genres, 2 artists, 3 albums.</summary>
        private MediaCollection<string> Folders(int depth)
        {
            return new MediaCollection<string>(Files("Music")
                .Select(f => Path.GetRelativePath(Path.Combine(root, "Music"), f).Split(Path.DirectorySeparatorChar))
                .Where(parts => parts.Length > depth)
                .Select(parts => depth == 2 ? parts[1] : string.Join("/", parts.Take(depth)))
                .Distinct());
        }
    }
}
