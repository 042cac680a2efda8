// Stand-in for the Windows Phone platform: the map control (a renderer: it only keeps its view) and the ad control (shows no ad).
using System;
using System.Device.Location;
using System.Windows;

namespace Microsoft.Phone.Controls.Maps
{
    public class Map : FrameworkElement
    {
        public GeoCoordinate Center { get; set; }
        public double ZoomLevel { get; set; }

        public void SetView(GeoCoordinate center, double zoomLevel)
        {
            Center = center;
            ZoomLevel = zoomLevel;
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl : FrameworkElement
    {
        public string ApplicationId { get; set; }
        public string AdUnitId { get; set; }
    }
}
