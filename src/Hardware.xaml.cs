using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Net.NetworkInformation;
using SystemView.Extensions;
using System.Xml.Serialization;
using SystemView.Phone.Controls;

namespace SystemView
{
    public partial class HardwarePage : AnimatedBasePage
    {
        /// <summary>
        /// Page setup matches the IDs page, but binds the hardware list and hardware ad panel.
        /// </summary>
        public HardwarePage()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(HardwarePage_Loaded);
            this.DataContext = App.ViewModel;

            AnimationContext = LayoutRoot;
            LayoutRoot.Children.Add(performanceProgressBar);
            AttachStoryboard(HardwareListBox);
            HardwareStackPanel.Children.Add(MicrosoftAd);
        }

        /// <summary>
        /// Gets the animation that should be performed when the parent NavigationOutAnimation,
        /// NavigationInAnimation, or LoadedStoryboard object are unspecified.
        /// </summary>
        /// <param name="animationType">The context the animation would be used in.</param>
        /// <param name="toOrFrom">URI to where the navigation went, or null if animation was not trigger from navigation.</param>
        /// <returns>Animation to use for the specified context</returns>
        protected override Phone.Controls.Animations.AnimatorHelperBase GetAnimation(Phone.Controls.Animations.AnimationType animationType, Uri toOrFrom)
        {
            return GetContinuumAnimation(ApplicationTitle, animationType);
        }

        private void HardwarePage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadHardwareData();

            checkProgressBarStatus_Handler();
        }

        // Back button click event
        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
            }
        }

        // Refresh button click event
        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // The hardware refresh is wrapped in ActiveItemsUp and ActiveItemsDown, as on the
            // other pages. Keep the two calls paired.
            ItemDataSource.SystemInfo.ActiveItemsUp();
            
            // The web service lookup is started before the reload. The reload may still show
            // cached hardware values until the lookup completes.
            ItemDataSource.SystemInfo.StartLookUpHardwareInfoFromWebService();
            App.ViewModel.LoadHardwareData();
            
            ItemDataSource.SystemInfo.ActiveItemsDown();
        }

        private void imageStar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hardware collection is passed so the star toggles favourites among hardware
            // items only.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.HardwareItems);
        }

        private void imageStar_Loaded(object sender, RoutedEventArgs e)
        {
            Common.StarLoaded(sender);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Common.ContainerLoaded((Grid)sender);
        }
    }
}
