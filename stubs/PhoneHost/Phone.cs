// The phone, standing in for a Windows Phone 7 handset: it loads the app through its manifests, raises its lifetime events, pumps its UI thread and takes the user's taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace PhoneHost
{
    public class Phone
    {
        private readonly List<string> output = new List<string>();
        private Dispatcher dispatcher;
        private bool closeRequested;

        public Phone(string profilePath)
        {
            PhoneStub.DeviceProfile.Load(profilePath);
        }

        public bool Running { get; private set; }

        /// <summary>Launches the app of the manifests beside the phone and shows its start page.</summary>
        public string Start()
        {
            // One UI thread a process: work posted to it before a restart still runs after it.
            dispatcher = Deployment.Current.Dispatcher;
            dispatcher.Terminated = null;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
            IsolatedStorageSettings.Reset();
            lock (Popup.Open)
                Popup.Open.Clear();
            TaskHost.Shown -= TaskShown;
            TaskHost.Shown += TaskShown;
            Running = true;

            Assembly app = FindApp();
            string entryType = (string)Manifest(app, "AppManifest.xml").Attribute("EntryPointType");
            string startPage = (string)Manifest(app, "WMAppManifest.xml").Descendants("DefaultTask").First().Attribute("NavigationPage");
            dispatcher.Run(() =>
            {
                Activator.CreateInstance(app.GetType(entryType, true));
                PhoneApplicationService.Current.RaiseLaunching();
                PhoneApplicationFrame.Current.Navigate(new Uri("/" + startPage, UriKind.Relative));
            });
            return Settle();
        }

        /// <summary>One typed line: show, tap TEXT, star NAME, back, wait SECONDS, deactivate, activate, close.</summary>
        public string Do(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "show":
                    break;
                case "tap":
                    dispatcher.BeginInvoke(() => Say(Tap(arg) ? null : "nothing to tap: " + arg));
                    break;
                case "star":
                    dispatcher.BeginInvoke(() => Say(Star(arg) ? null : "no star for: " + arg));
                    break;
                case "back":
                    dispatcher.BeginInvoke(() => closeRequested = !PhoneApplicationFrame.Current.BackKeyPress());
                    break;
                case "wait":
                    dispatcher.Pump(TimeSpan.FromSeconds(double.Parse(arg, CultureInfo.InvariantCulture)));
                    break;
                case "deactivate":
                    dispatcher.BeginInvoke(() => PhoneApplicationService.Current.RaiseDeactivated());
                    break;
                case "activate":
                    dispatcher.BeginInvoke(() =>
                    {
                        PhoneApplicationService.Current.RaiseActivated();
                        ((FrameworkElement)PhoneApplicationFrame.Current.Content).RaiseLoaded();
                    });
                    break;
                case "close":
                    return Close();
                default:
                    return "commands: show, tap TEXT, star NAME, back, wait SECONDS, deactivate, activate, close";
            }
            return Settle();
        }

        /// <summary>Closes the app, also when an exception it let through ended it: its Closing handler runs and the settings are saved.</summary>
        public string Close()
        {
            if (Running)
            {
                Running = false;
                try
                {
                    PhoneApplicationService.Current.RaiseClosing();
                }
                catch (Exception ex)
                {
                    Say("closing failed: " + ex.Message);
                }
                Say("app closed");
            }
            return Flush();
        }

        private string Settle()
        {
            dispatcher.RunPending(100);
            if (dispatcher.Terminated != null)
            {
                Say("app ended by " + dispatcher.Terminated.GetType().Name + ": " + dispatcher.Terminated.Message);
                return Close();
            }
            if (closeRequested)
                return Close();
            Say(Screen.Render(PhoneApplicationFrame.Current));
            return Flush();
        }

        private void TaskShown(string task)
        {
            Say("task: " + task.Replace("\r\n", " / ").Replace("\n", " / "));
        }

        private void Say(string text)
        {
            if (text != null)
                lock (output)
                    output.Add(text);
        }

        private string Flush()
        {
            lock (output)
            {
                string text = string.Join(Environment.NewLine, output);
                output.Clear();
                return text;
            }
        }

        private bool Tap(string text)
        {
            foreach (FrameworkElement root in Screen.Roots(PhoneApplicationFrame.Current))
            {
                foreach (Screen.Visible v in Screen.VisibleTree(root))
                {
                    ToggleButton toggle = v.Element as ToggleButton;
                    Button button = v.Element as Button;
                    TextBlock textBlock = v.Element as TextBlock;
                    if (toggle != null && Equals(toggle.Content, text))
                        toggle.IsChecked = toggle is RadioButton || toggle.IsChecked != true;
                    else if (button != null && Equals(button.Content, text))
                        button.OnClick();
                    else if (textBlock != null && v.List != null && textBlock.Text == text)
                        v.List.SelectedItem = v.Item.DataContext;
                    else
                        continue;
                    return true;
                }
            }
            PhoneApplicationPage page = PhoneApplicationFrame.Current.Content as PhoneApplicationPage;
            ApplicationBarMenuItem barItem = page == null || page.ApplicationBar == null ? null
                : page.ApplicationBar.Buttons.Concat(page.ApplicationBar.MenuItems).FirstOrDefault(b => b.Text == text);
            if (barItem == null)
                return false;
            barItem.OnClick();
            return true;
        }

        private bool Star(string name)
        {
            foreach (FrameworkElement root in Screen.Roots(PhoneApplicationFrame.Current))
            {
                foreach (Screen.Visible v in Screen.VisibleTree(root))
                {
                    TextBlock textBlock = v.Element as TextBlock;
                    if (textBlock == null || v.Item == null || textBlock.Text != name)
                        continue;
                    Image star = Screen.VisibleTree(v.Item).Select(i => i.Element).OfType<Image>().FirstOrDefault(i => i.HasMouseLeftButtonDown);
                    if (star == null)
                        return false;
                    star.RaiseMouseLeftButtonDown();
                    return true;
                }
            }
            return false;
        }

        /// <summary>The app is the assembly beside the phone that carries AppManifest.xml.</summary>
        private static Assembly FindApp()
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    if (assembly.GetManifestResourceNames().Contains("AppManifest.xml"))
                    {
                        string name = (string)Manifest(assembly, "AppManifest.xml").Attribute("EntryPointAssembly");
                        return Assembly.Load(name);
                    }
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is IOException)
                {
                    // Not a .NET assembly, or one this program does not load: not the app.
                }
            }
            throw new FileNotFoundException("No app with an AppManifest.xml beside the phone.");
        }

        private static XElement Manifest(Assembly app, string name)
        {
            using (Stream stream = app.GetManifestResourceStream(name))
                return XElement.Load(stream);
        }
    }
}
