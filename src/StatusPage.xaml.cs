/*
 * Shows the status items. The constructor places the busy bar, the ad and the list storyboard. The
 * Loaded handler asks App.ViewModel for status data. The star and container handlers pass their
 * work to Common, with StatusItems as the favorites collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemView.Phone.Controls;
using SystemView.Phone.Controls.Animations;

namespace SystemView
{
    public partial class StatusPage : AnimatedBasePage
    {
        public StatusPage()
        {
            // This must run first, because LayoutRoot, StatusListBox and StatusStackPanel stay
            // null until InitializeComponent has found them.
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(StatusPage_Loaded);
            this.DataContext = App.ViewModel; // Sets the page's DataContext to the ViewModel.
            this.AnimationContext = this.LayoutRoot; // Sets the animation context for the page to its RootVisual
            this.LayoutRoot.Children.Add(this.performanceProgressBar);
            this.AttachStoryboard(this.StatusListBox);
            this.StatusStackPanel.Children.Add(MicrosoftAd);
        }

        protected override AnimatorHelperBase GetAnimation(AnimationType animationType, Uri toOrFrom)
        {
            // Replaces the base class's turnstile of the whole page with a continuum move of the
            // title text alone.
            return AnimatedBasePage.GetContinuumAnimation(this.ApplicationTitle, animationType);
        }

        #region Methods

        private void StatusPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadStatusData();
            // This runs right after the load starts, so the bar reflects lookups that are already
            // running.
            checkProgressBarStatus_Handler(); // Display ProgressBar
        }

        #endregion

        #region EventHandlers

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            // With no back stack, the page navigates to MainPage instead.
            if (NavigationService.CanGoBack)
                this.NavigationService.GoBack();
            else
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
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
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.StatusItems);
        }

        #endregion
    }
}
