/*
 * Code-behind for the connectivity page. The constructor binds the page to the shared
 * App.ViewModel, adds the inherited progress bar and ad control, and hooks the list into the page
 * animations. When the page loads, it asks the view model for connectivity data. The refresh
 * button repeats that load after looking up the external IP, and the star handlers add or remove
 * favourites in the connectivity item list.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using SystemView.Phone.Controls;
using SystemView.Phone.Controls.Animations;
using System.Windows.Controls.Primitives;

namespace SystemView
{
    public partial class ConnectivityPage : AnimatedBasePage
    {
        public ConnectivityPage()
        {
            // Must run first, because LayoutRoot, ConnectivityListBox and the other named fields
            // used below are null until the layout is loaded.
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ConnectivityPage_Loaded);
            this.DataContext = App.ViewModel; // Sets the page's DataContext to the ViewModel.
            this.AnimationContext = this.LayoutRoot; // Sets the animation context for the page to its RootVisual
            this.LayoutRoot.Children.Add(this.performanceProgressBar);
            this.AttachStoryboard(this.ConnectivityListBox);
            this.ConnectivityStackPanel.Children.Add(MicrosoftAd);
        }

        /// <summary>
        /// The toOrFrom target is ignored, so every transition runs the continuum effect on the
        /// application title for the requested animation type.
        /// </summary>
        protected override AnimatorHelperBase GetAnimation(AnimationType animationType, Uri toOrFrom)
        {
            return AnimatedBasePage.GetContinuumAnimation(this.ApplicationTitle, animationType);
        }

        #region Methods

        private void ConnectivityPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            App.ViewModel.LoadConnectivityData();
            checkProgressBarStatus_Handler(); // Display ProgressBar
        }

        #endregion

        #region EventHandlers

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            // When the back stack is empty, this navigates to the main page instead of going back.
            if (NavigationService.CanGoBack)
                this.NavigationService.GoBack();
            else
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
        }

        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // ActiveItemsUp and ActiveItemsDown surround the refresh, so the IP lookup and the
            // data reload happen between one matching pair of calls.
            ItemDataSource.SystemInfo.ActiveItemsUp();
            ItemDataSource.SystemInfo.GetExternalIP(null, null);
            App.ViewModel.LoadConnectivityData();
            ItemDataSource.SystemInfo.ActiveItemsDown();
        }

        private void imageStar_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Common.StarLoaded(sender);
        }

        private void Grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Common.ContainerLoaded((Grid)sender);
        }

        private void imageStar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.ConnectivityItems);
        }

        #endregion
    }
}
