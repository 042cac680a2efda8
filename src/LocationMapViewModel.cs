/*
 * Extends the item view model with a map coordinate and three visibility flags for the map, a
 * prompt and a cache view, each raising PropertyChanged under its own name through the inherited
 * notifier, and only when the value actually changes. Nothing here keeps the three flags
 * exclusive; whoever sets them decides which parts show together.
 */
using System.Device.Location;
using System.Windows;
using SystemView.Extensions;

namespace SystemView
{
    public class LocationMapViewModel : ItemViewModel
    {
        private GeoCoordinate locationCoordinate;
        public GeoCoordinate LocationCoordinate
        {
            get
            {
                return locationCoordinate;
            }
            set
            {
                // Null is accepted, so clearing a set coordinate to null still notifies bound
                // controls.
                if (value != locationCoordinate)
                {
                    locationCoordinate = value;
                    NotifyPropertyChanged("LocationCoordinate");
                }
            }
        }

        /// <summary>
        /// The three visibility fields start at the enum default, Visibility.Visible, so map,
        /// prompt and cache all show until something sets them.
        /// </summary>
        private Visibility mapVisibility;
        public Visibility MapVisibility
        {
            get
            {
                return mapVisibility;
            }
            set
            {
                // Visibility is an enum compared by value, so reassigning the current state raises
                // nothing.
                if (value != mapVisibility)
                {
                    mapVisibility = value;
                    NotifyPropertyChanged("MapVisibility");
                }
            }
        }

        private Visibility promptVisibility;
        public Visibility PromptVisibility
        {
            get
            {
                return promptVisibility;
            }
            set
            {
                if (value != promptVisibility)
                {
                    promptVisibility = value;
                    NotifyPropertyChanged("PromptVisibility");
                }
            }
        }

        private Visibility cacheVisibility;
        public Visibility CacheVisibility
        {
            get
            {
                return cacheVisibility;
            }
            set
            {
                if (value != cacheVisibility)
                {
                    cacheVisibility = value;
                    NotifyPropertyChanged("CacheVisibility");
                }
            }
        }
    }
}
