// Stand-in for the Windows Phone platform: the core Silverlight element model (System.Windows), plain objects with no drawing or layout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Projection Projection { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal bool HasMouseLeftButtonDown { get { return MouseLeftButtonDown != null; } }

        internal void RaiseMouseLeftButtonDown()
        {
            if (MouseLeftButtonDown != null)
                MouseLeftButtonDown(this, new MouseButtonEventArgs());
        }
    }

    /// <summary>
    /// Name, DataContext inherited from the parent, Loaded, FindName over the nearest name scope,
    /// and the plain bindings the XAML loader attaches.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool dataContextSet;
        internal Dictionary<string, object> NameScope;
        internal readonly List<Binding> Bindings = new List<Binding>();

        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        internal bool IsLoaded { get; private set; }
        public event RoutedEventHandler Loaded;

        public object DataContext
        {
            get
            {
                if (dataContextSet)
                    return dataContext;
                FrameworkElement parent = Parent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                dataContext = value;
                dataContextSet = true;
            }
        }

        public object FindName(string name)
        {
            for (DependencyObject e = this; e != null; e = (e as FrameworkElement) == null ? null : ((FrameworkElement)e).Parent)
            {
                FrameworkElement fe = e as FrameworkElement;
                object found;
                if (fe != null && fe.NameScope != null && fe.NameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { yield break; }
        }

        /// <summary>Binds, raises Loaded, then does the same for the children, as the tree is shown.</summary>
        internal void RaiseLoaded()
        {
            IsLoaded = true;
            foreach (Binding b in Bindings)
                b.Attach(this);
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
            foreach (FrameworkElement child in new List<FrameworkElement>(LogicalChildren))
                child.RaiseLoaded();
        }

        internal void Unload()
        {
            IsLoaded = false;
            foreach (Binding b in Bindings)
                b.Detach();
            foreach (FrameworkElement child in LogicalChildren)
                child.Unload();
        }

        /// <summary>A control's own value changed: two-way bindings write it back.</summary>
        internal void OnValueChanged(string property)
        {
            foreach (Binding b in Bindings)
                if (b.Property.Name == property)
                    b.UpdateSource(this);
        }

        internal void AddChild(UIElement child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe == null)
                return;
            fe.Parent = this;
            if (IsLoaded)
                fe.RaiseLoaded();
        }

        internal static void RemoveChild(UIElement child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = null;
                fe.Unload();
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public IList<object> ApplicationLifetimeObjects { get; private set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        /// <summary>Raises UnhandledException; true when the app marked it handled.</summary>
        internal bool OnUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, args);
            return args.Handled;
        }
    }

    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
        public Settings Settings { get; } = new Settings();
    }

    public class Content
    {
        public double ActualWidth { get { return double.Parse(PhoneStub.DeviceProfile.Get("ScreenWidth"), System.Globalization.CultureInfo.InvariantCulture); } }
        public double ActualHeight { get { return double.Parse(PhoneStub.DeviceProfile.Get("ScreenHeight"), System.Globalization.CultureInfo.InvariantCulture); } }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}

namespace System.Windows.Markup
{
    /// <summary>Names the property that a XAML element's child elements fill.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
        internal MouseButtonEventArgs()
        {
        }
    }
}
