// Stand-in for the Windows Phone platform: projections, images and storyboards (System.Windows.Media). Nothing is drawn and values need not animate.
using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows.Media
{
    public class Projection : DependencyObject
    {
    }

    public class PlaneProjection : Projection
    {
        public double CenterOfRotationX { get; set; } = 0.5;
        public double RotationY { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>Keeps its Uri; nothing is decoded.</summary>
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows
{
    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {

        internal string TargetName;
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    /// <summary>
    /// Begin raises Completed later, through the dispatcher, unless the storyboard is stopped or
    /// begun again first.
    /// </summary>
    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        private int generation;

        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler Completed;

        /// <summary>
        /// Nothing is animated: Completed comes on the next dispatcher turn, and the targets'
        /// values are left as they were, unlike a real storyboard that runs for its duration.
        /// </summary>
        public void Begin()
        {
            int begun = ++generation;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (begun == generation && Completed != null)
                    Completed(this, EventArgs.Empty);
            });
        }

        public void Stop()
        {
            generation++;
        }

        /// <summary>
        /// Empty body: unlike Silverlight, the storyboard is not moved to the offset.
        /// </summary>
        public void SeekAlignedToLastTick(TimeSpan offset)
        {
        }

        public static string GetTargetName(Timeline element)
        {
            return element.TargetName;
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }
    }
}
