/*
 * Code-behind for the storage page. The constructor binds the page to App.ViewModel, adds the
 * inherited progress bar and ad control, and attaches the list animations. Loaded asks the view
 * model for storage data and shows the progress bar. Refresh updates free RAM before reloading,
 * and the star handlers toggle favourites within the storage items.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Media.Animation;
using SystemView.Phone.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Markup;
using System.IO.IsolatedStorage;
using Microsoft.Advertising.Mobile.UI;
using SystemView.Phone.Controls.Animations;
using System.Windows.Controls.Primitives;


namespace SystemView
{
    public partial class StoragePage : AnimatedBasePage
    {
        public StoragePage()
        {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(StoragePage_Loaded);
            this.DataContext = App.ViewModel; // Sets the page's DataContext to the ViewModel.
            this.AnimationContext = this.LayoutRoot; // Sets the animation context for the page to its RootVisual
            this.LayoutRoot.Children.Add(this.performanceProgressBar);
            this.AttachStoryboard(this.StorageListBox);
            this.StorageStackPanel.Children.Add(MicrosoftAd);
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

        private void StoragePage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            App.ViewModel.LoadStorageData();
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
            // Free RAM is updated between ActiveItemsUp and ActiveItemsDown, and then the storage
            // list is reloaded from the view model.
            ItemDataSource.SystemInfo.ActiveItemsUp();
            ItemDataSource.SystemInfo.UpdateFreeRamCapacity();
            App.ViewModel.LoadStorageData();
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
            // The storage item collection is passed so the favourite toggle applies to this page's
            // list.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.StorageItems);
        }

        #endregion
    }
}
