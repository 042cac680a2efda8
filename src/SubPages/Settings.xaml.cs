/*
 * Lets the user choose whether location services are allowed and keeps that choice in two places:
 * isolated storage application settings and the shared ItemDataSource.SystemInfo flag. On load the
 * page reads the shared flag to check one of two radio buttons, and each button's Checked handler
 * writes the new value to both places. The page also opens a privacy statement in the web browser
 * and has a back button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SystemView.Phone.Controls;
using SystemView.Phone.Controls.Animations;
using Microsoft.Phone.Tasks;

using SystemView.Phone.Extensions;

using System.IO.IsolatedStorage;

namespace SystemView.SubPages
{
    public partial class SettingsPage : AnimatedBasePage
    {
        public SettingsPage()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(SettingsPage_Loaded);
            // LayoutRoot is the element the base page animates during transitions.
            this.AnimationContext = LayoutRoot;
        }

        protected override AnimatorHelperBase GetAnimation(AnimationType animationType, Uri toOrFrom)
        {
            // Every transition type, in either direction, uses the continuum animation on
            // ApplicationTitle, and the target or source URI is ignored.
            return GetContinuumAnimation(ApplicationTitle, animationType);
        }

        private void SettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ItemDataSource.SystemInfo.LocationServiceAllowed)
            {
                RadioButtonAllow.IsChecked = true;
            }
            else
            {
                RadioButtonNotAllow.IsChecked = true;
            }
            
        }

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                // With no back history, going back would fail, so the page navigates to the main
                // page instead.
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
            }
        }

        private void PrivacyStatementButton_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.URL = "www.privacy-host.example/SystemViewPrivacyStatement.html";
            webBrowserTask.Show();
        }

        private void RadioButtonAllow_Checked(object sender, RoutedEventArgs e)
        {
            // Both stores are written, so the saved setting and the in-memory flag read by
            // SettingsPage_Loaded stay in step.
            IsolatedStorageSettings.ApplicationSettings["LocationServiceAllowed"] = true;
            ItemDataSource.SystemInfo.LocationServiceAllowed = true;
        }

        private void RadioButtonNotAllow_Checked(object sender, RoutedEventArgs e)
        {
            IsolatedStorageSettings.ApplicationSettings["LocationServiceAllowed"] = false;
            ItemDataSource.SystemInfo.LocationServiceAllowed = false;
        }
    }
}
