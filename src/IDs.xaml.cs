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
    public partial class IDsPage : AnimatedBasePage
    {
        /// <summary>
        /// The data context is the shared view model, so every page that binds to it sees the same
        /// item collections and the same favourite state.
        /// </summary>
        public IDsPage()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(IDsPage_Loaded);
            this.DataContext = App.ViewModel;

            // The progress bar and the ad are added in code after InitializeComponent, so they are
            // attached to controls that already exist in the page markup.
            AnimationContext = LayoutRoot;
            LayoutRoot.Children.Add(performanceProgressBar);
            AttachStoryboard(IDsListBox);
            IDsStackPanel.Children.Add(MicrosoftAd);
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

        private void IDsPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadIDsData();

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
                // This fallback runs when the page is the first entry in the back stack and there
                // is nowhere to go back to.
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
            }
        }

        // Refresh button click event
        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // The refresh runs between ActiveItemsUp and ActiveItemsDown. Keep the two calls
            // paired, or the count they track stays raised.
            ItemDataSource.SystemInfo.ActiveItemsUp();

            // The external IP lookup starts before the page data is reloaded. The reload may still
            // show the old address if the lookup has not finished.
            ItemDataSource.SystemInfo.GetExternalIP(null, null);
            App.ViewModel.LoadIDsData();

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

        private void imageStar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The IDs collection is passed so the star toggles the favourite flag for items of
            // this page only.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.IDsItems);
        }
    }
}
