// Stand-in for the Windows Phone platform: pages, the frame and navigation (Microsoft.Phone.Controls, System.Windows.Navigation).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack { get { return frame.CanGoBack; } }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }

    public enum PageOrientation { None, Portrait, Landscape, PortraitUp, PortraitDown, LandscapeLeft, LandscapeRight }

    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Navigates by URI to the app's XAML resources: "/../X.xaml" is "/X.xaml"; the page is the
    /// x:Class of that XAML. Pages on the back stack are kept and shown again on GoBack. Each
    /// navigation happens later, through the dispatcher, as on the phone.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly List<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new List<KeyValuePair<Uri, PhoneApplicationPage>>();

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        /// <summary>The frame the app made last: the one the phone shows.</summary>
        internal static PhoneApplicationFrame Current { get; private set; }
        internal Uri CurrentSource { get; private set; }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack { get { return backStack.Count > 0; } }

        public bool Navigate(Uri source)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("No entry in the back stack.");
            Deployment.Current.Dispatcher.BeginInvoke(GoBackNow);
        }

        private void NavigateNow(Uri source)
        {
            string path = source.OriginalString;
            while (path.StartsWith("/..", StringComparison.Ordinal))
                path = path.Substring(3);
            Uri uri = new Uri(path, UriKind.Relative);
            if (!Leave(uri, NavigationMode.New))
                return;
            PhoneApplicationPage page;
            try
            {
                Assembly app = Application.Current.GetType().Assembly;
                // Everything after '?' is dropped and only picks the resource here; the page gets
                // no NavigationContext.QueryString, as it would on the phone.
                XElement xaml = XamlLoader.ReadResource(app, path.TrimStart('/').Split('?')[0]);
                string xClass = (string)xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
                page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(xClass, true));
            }
            catch (System.IO.FileNotFoundException ex)
            {
                var failed = new NavigationFailedEventArgs(uri, ex);
                if (NavigationFailed != null)
                    NavigationFailed(this, failed);
                if (!failed.Handled)
                    throw;
                return;
            }
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
                backStack.Add(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, old));
            Show(uri, page, NavigationMode.New);
        }

        private void GoBackNow()
        {
            KeyValuePair<Uri, PhoneApplicationPage> entry = backStack[backStack.Count - 1];
            if (!Leave(entry.Key, NavigationMode.Back))
                return;
            backStack.RemoveAt(backStack.Count - 1);
            Show(entry.Key, entry.Value, NavigationMode.Back);
        }

        private bool Leave(Uri uri, NavigationMode mode)
        {
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old == null)
                return true;
            var navigating = new NavigatingCancelEventArgs(uri, mode);
            old.OnNavigatingFrom(navigating);
            if (navigating.Cancel)
                return false;
            // Content is null here, while on the phone OnNavigatedFrom receives the page being
            // navigated to in e.Content; this also runs before the new page is loaded, so a failed
            // load still leaves the old page notified.
            old.OnNavigatedFrom(new NavigationEventArgs(null, uri, mode));
            return true;
        }

        private void Show(Uri uri, PhoneApplicationPage page, NavigationMode mode)
        {
            page.NavigationService = new NavigationService(this);
            CurrentSource = uri;
            Content = page;
            var e = new NavigationEventArgs(page, uri, mode);
            if (Navigated != null)
                Navigated(this, e);
            page.OnNavigatedTo(e);
            page.RaiseLoaded();
        }

        /// <summary>The hardware back key: the page may cancel it; with no page to go back to, the app closes.</summary>
        internal bool BackKeyPress()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            var e = new CancelEventArgs();
            if (page != null)
                page.OnBackKeyPress(e);
            if (e.Cancel)
                return true;
            if (!CanGoBack)
                return false;
            GoBack();
            return true;
        }
    }
}
