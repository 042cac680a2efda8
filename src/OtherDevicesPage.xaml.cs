/*
 * Shows the other devices page, bound to the shared App.ViewModel, with a progress bar, an ad and
 * a continuum page animation set up in the constructor. Device data is loaded when the page loads
 * and again on refresh. Refresh also starts the location service and accelerometer reading before
 * reloading. Star images toggle favorites in App.ViewModel.OtherDevicesItems through the Common
 * helpers.
 */
using System;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SystemView
{
    public partial class OtherDevicesPage : SystemView.Phone.Controls.AnimatedBasePage
    {
        public OtherDevicesPage()
        {
            InitializeComponent();

            // The Loaded handler loads other devices data and then checks the progress bar status,
            // so the data is reloaded each time the page loads.
            Loaded += OtherDevicesPage_Loaded;

            DataContext = App.ViewModel;

            AnimationContext = LayoutRoot;
            LayoutRoot.Children.Add(performanceProgressBar);
            // The storyboard is attached to OtherDevicesListBox, the list that holds the device
            // items.
            AttachStoryboard(OtherDevicesListBox);

            OtherDevicesStackPanel.Children.Add(MicrosoftAd);
        }

        protected override SystemView.Phone.Controls.Animations.AnimatorHelperBase GetAnimation(SystemView.Phone.Controls.Animations.AnimationType animationType, Uri toOrFrom)
        {
            // The continuum animation always uses ApplicationTitle, whatever the direction, and
            // toOrFrom is unused.
            return GetContinuumAnimation(ApplicationTitle, animationType);
        }

        private void OtherDevicesPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadOtherDevicesData();

            checkProgressBarStatus_Handler();
        }

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            // This falls back to navigating to MainPage when there is no page to go back to.
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
            else
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
        }

        /// <summary>
        ///  刷新按钮，需要重新加载其他设备信息
        /// </summary>
        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // Everything up to the reload runs between ActiveItemsUp and ActiveItemsDown. Both
            // services are started inside that pair before the load.
            ItemDataSource.SystemInfo.ActiveItemsUp();

            // 添加更新地理位置的操作
            ItemDataSource.SystemInfo.StartLocationService();

            // 添加更新加速感应计的操作
            ItemDataSource.SystemInfo.StartAccelerometerReading();

            // This runs after both services have been started, though this code does not wait for
            // them to produce readings.
            App.ViewModel.LoadOtherDevicesData();

            ItemDataSource.SystemInfo.ActiveItemsDown();
        }

        private void imageStar_Loaded(object sender, RoutedEventArgs e)
        {
            Common.StarLoaded(sender);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Common.ContainerLoaded((Grid)sender);
        }

        /// <summary>
        ///  设置选中项或者取消选中项
        /// </summary>
        private void imageStar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OtherDevicesItems is the collection whose favorite state the tapped star toggles.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.OtherDevicesItems);
        }
    }
}
