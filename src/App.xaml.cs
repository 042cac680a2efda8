using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using SystemView.Extensions;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using System.Threading;

namespace SystemView
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Static view model for the application
        /// </summary>
        private static MainViewModel viewModel = null;
        /// <summary>
        /// The view model is created on first access and then shared by all pages for the rest of
        /// the process.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (viewModel == null)
                    viewModel = new MainViewModel();

                return viewModel;
            }
        }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // On a fresh launch, settings are reset before favourites are read, so the restored
            // favourites are not overwritten by the reset.
            Common.ResetValueOfApplicationSettings();

            Common.ReadFavorite();

            // Network polling restarts on both launch and activation because it is turned off on
            // deactivation and closing.
            NetworkDetector.Instance.SetNetworkPolling(0,5,0);

            // Storage cleanup runs on a worker thread so startup is not blocked. At launch it is
            // called with 5; at closing it is called with 0.
            ThreadPool.QueueUserWorkItem(delegate
            {
                Common.CleanStorageRoot(5);
            });
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // After reactivation, favourites are read before the data is reloaded so the reloaded
            // items get their stars.
            Common.ReadFavorite();

            ViewModel.LoadData();

            NetworkDetector.Instance.SetNetworkPolling(0, 5, 0);
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Favourites are saved on deactivation as well as closing, because the process may be
            // ended while in the background without a Closing event.
            Common.WriteFavorite();

            NetworkDetector.Instance.DisableNetworkPolling();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            Common.WriteFavorite();

            // Each timer is checked for null because it may never have been created in this run.
            if (ItemDataSource.TimeTimer != null)
            {
                ItemDataSource.TimeTimer.Dispose();
            }
            
            if (ItemDataSource.RefreshTimer != null)
            {
                ItemDataSource.RefreshTimer.Dispose();
            }

            if (ItemDataSource.ServiceTimer != null)
            {
                ItemDataSource.ServiceTimer.Dispose();
            }

            NetworkDetector.Instance.DisableNetworkPolling();
            // Cleanup runs here synchronously with 0, while launch cleanup runs on a worker thread
            // with 5.
            Common.CleanStorageRoot(0);
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // A QuitException reaching this handler is returned from without breaking into the
            // debugger or setting Handled.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }

            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                // Without a debugger, every other exception is marked handled, so the app keeps
                // running instead of closing.
                e.Handled = true;
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
