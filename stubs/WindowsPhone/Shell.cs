// Stand-in for the Windows Phone platform: the app's lifetime, the application bar and the system tray (Microsoft.Phone.Shell), and the launchers (Microsoft.Phone.Tasks).
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Markup;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    /// <summary>
    /// The app's lifetime events, raised by the phone. Settings are saved when the app deactivates
    /// or closes, as on the phone.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        /// <summary>
        /// Only stored; on the phone, Disabled keeps the lock screen from coming on while the user
        /// is idle.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseActivated()
        {
            if (Activated != null)
                Activated(this, new ActivatedEventArgs());
        }

        internal void RaiseDeactivated()
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public static class SystemTray
    {
        /// <summary>
        /// Empty body: the tray's visibility is neither stored nor shown, where the phone sets the
        /// attached IsVisible property.
        /// </summary>
        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Show() hands the task to the phone, which shows what it carries.</summary>
    internal static class TaskHost
    {
        internal static event Action<string> Shown;

        internal static void Show(string task)
        {
            if (Shown != null)
                Shown(task);
        }
    }

    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            // No composer opens: the task becomes a text line for TaskHost, and with no Shown
            // handler nothing happens at all.
            TaskHost.Show("sms to=" + To + " body=" + Body);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            TaskHost.Show("email to=" + To + " subject=" + Subject + " body=" + Body);
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            TaskHost.Show("browser " + URL);
        }
    }

    public enum MarketplaceContentType { Applications, Music }

    /// <summary>Only shows the app's marketplace page: nothing is bought.</summary>
    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            TaskHost.Show("marketplace " + ContentType + " " + ContentIdentifier);
        }
    }
}
