/*
 * Page code-behind for the flashlight list. The constructor binds the page to the shared view
 * model and adds the progress bar and ad to the visual tree. It also runs the shared flashlight
 * setup once. The Loaded handler fills the view model's flashlight data and then checks the
 * progress bar. The other handlers either navigate away or pass star and container events to
 * Common along with the flashlight items.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

using SystemView.Phone.Controls.Animations;

using System.Device.Location;


namespace SystemView
{
    public partial class FlashlightPage : SystemView.Phone.Controls.AnimatedBasePage
    {

        public FlashlightPage()
        {
            this.InitializeComponent();

            // Set the data context of the listbox control to the sample data
            this.Loaded += FlashlightPage_Loaded;
            // Bindings on this page resolve against the shared App.ViewModel, so the list shows
            // whatever LoadFlashlightData puts there.
            DataContext = App.ViewModel;

            AnimationContext = LayoutRoot; // Use entire layout as the animation area

            // Add the progress indicator to the visual tree
            LayoutRoot.Children.Add(performanceProgressBar);

            // Attach animation to the list box
            AttachStoryboard(FlashlightListBox);

            FlashlightStackPanel.Children.Add(MicrosoftAd);

            // SystemInfo is static shared state that outlives this page. Assigning a Grid before
            // calling InitializeFlashlight means later page instances find it non-null and skip
            // the setup.
            if ((ItemDataSource.SystemInfo.LayoutRoot) == null)
            {
                ItemDataSource.SystemInfo.LayoutRoot = new Grid();
                ItemDataSource.SystemInfo.InitializeFlashlight();
            }

        }


        protected override SystemView.Phone.Controls.Animations.AnimatorHelperBase GetAnimation(
            SystemView.Phone.Controls.Animations.AnimationType animationType, Uri toOrFrom)
        {
            // Add title to the list of excluded controls
            return GetContinuumAnimation(ApplicationTitle, animationType);
        }

        private void FlashlightPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The progress bar check runs only after the load call returns.
            App.ViewModel.LoadFlashlightData();
            checkProgressBarStatus_Handler();
        }

        private void ApplicationBarBackIconButton_Click(object sender, EventArgs e)
        {
            // With no back history, for example when the page was opened directly, GoBack is not
            // possible, so the main page is opened instead.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/../MainPage.xaml", UriKind.RelativeOrAbsolute));
            }
        }

        private void imageStar_Loaded(object sender, RoutedEventArgs e)
        {
            Common.StarLoaded(sender);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Common.ContainerLoaded((Grid)sender);
        }

        private void imageStar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Passes the tapped star and the flashlight item collection to Common for the favorite
            // toggle.
            Common.AddOrRemoveFromFavorite(sender, App.ViewModel.FlashlightItems);
        }
    }}
