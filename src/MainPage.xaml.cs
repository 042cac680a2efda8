using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemView.Extensions;
using SystemView.Phone.Controls;
using SystemView.SubPages;

namespace SystemView
{
    public partial class MainPage : AnimatedBasePage
    {
        /// <summary>
        /// The page of each category in the main list, by the category's LineOne.
        /// </summary>
        private static readonly Dictionary<string, string> categoryPages = new Dictionary<string, string>()
        {
            { "status", "/SubPages/Status.xaml" },
            { "flashlight", "/Flashlight.xaml" },
            { "location", "/SubPages/Location.xaml" },
            { "hardware", "/SubPages/Hardware.xaml" },
            { "storage", "/SubPages/Storage.xaml" },
            { "contents", "/SubPages/Contents.xaml" },
            { "connectivity", "/SubPages/Connectivity.xaml" },
            { "other devices", "/SubPages/OtherDevices.xaml" },
            { "region", "/SubPages/Region.xaml" },
            { "ids", "/SubPages/IDs.xaml" },
            { "versions", "/SubPages/Versions.xaml" }
        };

        private Notification notification;
        private MagicFrameAd magicFrameAd;

        public MainPage()
        {
            InitializeComponent();
            Loaded += MainPage_Loaded;
            DataContext = App.ViewModel;
            AnimationContext = LayoutRoot;
            LayoutRoot.Children.Add(performanceProgressBar);
            MainStackPanel.Children.Add(MicrosoftAd);

            // The first start shows what is new; later starts show the MagicFrame ad while it is due.
            // Each control opens itself as a popup when it is made.
            if ((bool)IsolatedStorageSettings.ApplicationSettings[ItemDataSource.Notification])
            {
                IsolatedStorageSettings.ApplicationSettings[ItemDataSource.Notification] = false;
                notification = new Notification();
            }
            else if (Common.IsMagicFrameAdDue())
            {
                magicFrameAd = new MagicFrameAd();
            }
        }

        /// <summary>
        /// Favourites are cleared and loaded again each time the page is shown, so they carry the
        /// stars and values set on the category pages.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadData();
            App.ViewModel.FavoriteItems.Clear();
            App.ViewModel.LoadFavoriteData();
            checkProgressBarStatus_Handler();
        }

        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemViewModel item = MainListBox.SelectedItem as ItemViewModel;
            if (item == null)
            {
                return;
            }
            NavigationService.Navigate(new Uri(categoryPages[item.LineOne], UriKind.Relative));
            // Cleared so that the same category can be tapped again on return.
            MainListBox.SelectedIndex = -1;
        }

        private void ApplicationBarSettingsIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SubPages/Settings.xaml", UriKind.Relative));
        }

        /// <summary>
        /// An open popup keeps the app until its own button closes it; otherwise back on the main
        /// page quits the app, which App lets through.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if ((notification != null && notification.IsPopupOpen) || (magicFrameAd != null && magicFrameAd.IsPopupOpen))
            {
                e.Cancel = true;
                return;
            }
            throw new QuitException();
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
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.FavoriteItems);
        }
    }
}
