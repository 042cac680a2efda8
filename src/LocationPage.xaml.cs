/*
 * Code-behind for the location page, built like the other detail pages. The constructor binds to
 * App.ViewModel, adds the progress bar and ad, and attaches the list animations, and Loaded starts
 * the location data load. Refresh restarts the location service before reloading. The page can
 * also share the current location by SMS, built from three SystemInfo strings, or by email, built
 * from every item in the location list.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;
using System.Device.Location;
using Microsoft.Phone.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using SystemView.Phone.Controls;
using SystemView.Phone.Controls.Animations;
using System.Windows.Controls.Primitives;

namespace SystemView
{
    public partial class LocationPage : AnimatedBasePage
    {
        public LocationPage()
        {
            // Loads the layout so LayoutRoot, LocationListBox and LocationStackPanel are set
            // before the lines below use them.
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(LocationPage_Loaded);
            this.DataContext = App.ViewModel; // Sets the page's DataContext to the ViewModel.
            this.AnimationContext = this.LayoutRoot; // Sets the animation context for the page to its RootVisual
            this.LayoutRoot.Children.Add(this.performanceProgressBar);
            this.AttachStoryboard(this.LocationListBox);
            this.LocationStackPanel.Children.Add(MicrosoftAd);
        }

        protected override AnimatorHelperBase GetAnimation(AnimationType animationType, Uri toOrFrom)
        {
            return AnimatedBasePage.GetContinuumAnimation(this.ApplicationTitle, animationType);
        }

        #region Methods

        private void LocationPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            App.ViewModel.LoadLocationData();
            checkProgressBarStatus_Handler(); // Display ProgressBar
        }

        #endregion

        #region EventHandlers

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
                this.NavigationService.GoBack();
            else
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
        }

        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // The location service is restarted between ActiveItemsUp and ActiveItemsDown, and
            // then the list is reloaded from the view model.
            ItemDataSource.SystemInfo.ActiveItemsUp();
            ItemDataSource.SystemInfo.StartLocationService();
            App.ViewModel.LoadLocationData();
            ItemDataSource.SystemInfo.ActiveItemsDown();
        }

        private void ApplicationBarSmsIconButton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            string tmp = ItemDataSource.SystemInfo.GPSLocation;
            // Placeholder values are left out, so the message holds only the parts with real data;
            // when all three are placeholders, the body is empty.
            if (tmp != "no data")
            {
                if(tmp.EndsWith("(cached data)"))
                {
                		// Replace removes every occurrence of the marker, so 'X (cached data)'
                		// becomes 'X ' with the space before the marker kept.
                		tmp = tmp.Replace("(cached data)", String.Empty);
                }
                sb.AppendLine(tmp);
            }
            // The address uses a different placeholder, 'unknown', from the 'no data' used by the
            // two GPS strings.
            tmp = ItemDataSource.SystemInfo.GeoLocationAddress;
            if (tmp != "unknown")
            {
                if(tmp.EndsWith("(cached data)"))
                {
                		tmp = tmp.Replace("(cached data)", String.Empty);
                }
                sb.AppendLine(tmp);
            }
            tmp = ItemDataSource.SystemInfo.GPSLocationMapLink;
            if (tmp != "no data")
            {
                if(tmp.EndsWith("(cached data)"))
                {
                		tmp = tmp.Replace("(cached data)", String.Empty);
                }
                sb.AppendLine(tmp);
            }

            // The compose task only opens the system SMS editor with the body filled in; no
            // recipient is set here.
            SmsComposeTask sms = new SmsComposeTask() { Body = sb.ToString() };
            sms.Show();
        }

        private void ApplicationBarEmailIconButton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ItemViewModel item in App.ViewModel.LocationItems)
            {
                sb.AppendLine(item.ToString());
            }

            // Unlike the SMS, the email includes every location item through its ToString. The
            // subject stamps the current local time in the culture's general date/time format.
            EmailComposeTask email = new EmailComposeTask() { Body = sb.ToString(), Subject = "My current location (" + DateTime.Now.ToString("G") + ")" };
            email.Show();
        }

        private void imageStar_Loaded(object sender, RoutedEventArgs e)
        {
            Common.StarLoaded(sender);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Common.ContainerLoaded((Grid)sender);
        }

        private void imageStar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.LocationItems);
        }

        #endregion
    }
}
