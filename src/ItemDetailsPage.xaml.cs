/*
 * Shows the region list page, bound to the shared App.ViewModel, with a progress bar, an ad and a
 * continuum page animation wired up in the constructor. Region data is loaded when the page loads
 * and again on refresh. Star images in each row toggle favorites in App.ViewModel.RegionItems
 * through the Common helpers.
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
    public partial class RegionPage : SystemView.Phone.Controls.AnimatedBasePage
    {
        public RegionPage()
        {
            InitializeComponent();

            // Loading runs in the Loaded handler rather than here, so the view model reloads
            // region data every time the page loads, before the progress bar status is checked.
            Loaded += RegionPage_Loaded;

            DataContext = App.ViewModel;

            AnimationContext = LayoutRoot;

            // The progress bar goes into LayoutRoot, the same element set just above as the
            // animation context.
            LayoutRoot.Children.Add(performanceProgressBar);
            
            AttachStoryboard(RegionListBox);

            RegionStackPanel.Children.Add(MicrosoftAd);
        }


        protected override SystemView.Phone.Controls.Animations.AnimatorHelperBase GetAnimation(SystemView.Phone.Controls.Animations.AnimationType animationType, Uri toOrFrom)
        {
            // Every animation type uses ApplicationTitle as the continuum element, and toOrFrom is
            // ignored.
            return GetContinuumAnimation(ApplicationTitle, animationType);
        }

        private void RegionPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadRegionData();

            checkProgressBarStatus_Handler();
        }

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            // With no back entry, for example when this page was opened directly, it navigates to
            // MainPage by relative URI instead of going back.
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
            else
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.Relative));
        }

        /// <summary>
        ///  刷新按钮，需要重新加载区域信息
        /// </summary>
        private void ApplicationBarRefreshIconButton_Click(object sender, EventArgs e)
        {
            // The region reload sits between ActiveItemsUp and ActiveItemsDown, so those two calls
            // must stay in this order around it.
            ItemDataSource.SystemInfo.ActiveItemsUp();

            App.ViewModel.LoadRegionData();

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
            // Passing RegionItems makes the favorite toggle act on this page's collection.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.RegionItems);
        }
    }
}
