using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;

namespace OilCalculator
{
    public partial class App : Application
    {

        /// <summary>
        /// The stored first-launch time is the start of the seven-day trial; changing this key
        /// restarts the trial for existing installs.
        /// </summary>
        const string FirstLauchDateKey = "FirstLaunchDate";
        static TimeSpan TrialPeriodLength = TimeSpan.FromDays(7);
        
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
           
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Runs on every launch so both IsTrial and the expiry check are current before pages
            // read them.
            CheckTrialState();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Runs again on activation so a purchase made in the Marketplace is seen when the user
            // returns.
            CheckTrialState();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        void Application_Closing(object sender, ClosingEventArgs e)
        {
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
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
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

        /// <summary>
        /// Stays false until CheckTrialState runs, so code that reads it earlier treats the app as
        /// bought.
        /// </summary>
        public static bool IsTrial { get; private set; }

        public void DetermineIsTrial()
        {
            LicenseInformation licenseInformation = new LicenseInformation();
            IsTrial = licenseInformation.IsTrial();
        }

        void CheckTrialPeriodExpired()
        {
            var settings = IsolatedStorageSettings.ApplicationSettings;
            DateTime firstLaunchDate;

            // The first launch time is stored once and never changed, so the trial counts from the
            // first launch of a trial copy.
            if (settings.TryGetValue<DateTime>(FirstLauchDateKey, out firstLaunchDate))
            {
                // Both times are UTC, so changing time zones does not shift the trial.
                TimeSpan timeSinceFirstLaunch = DateTime.UtcNow.Subtract(firstLaunchDate);

                // Expiry does not lock any feature; it only shows the purchase popup after the
                // next navigation.
                if (timeSinceFirstLaunch > TrialPeriodLength)
                {
                    // Waits for a navigation because the popup needs a rendered page, and the
                    // frame is not the root visual before the first navigation.
                    RootFrame.Navigated += new NavigatedEventHandler(RootFrame_Navigated);
                }
            }
            else
            {
                // Saved at once so the start time survives even if the app is ended before it
                // closes normally.
                settings.Add(FirstLauchDateKey, DateTime.UtcNow);
                settings.Save();
            }
        }

        void RootFrame_Navigated(object sender, NavigationEventArgs e)
        {
            // Unsubscribes first so the popup shows once per check, not on every later page
            // change.
            RootFrame.Navigated -= new NavigatedEventHandler(RootFrame_Navigated);
            Popup popup = new Popup();

            BuyNowUserControl buyControl = new BuyNowUserControl(popup);
            // Matches the popup to the screen width, since a popup is not laid out by any parent.
            buyControl.Width = Application.Current.Host.Content.ActualWidth;
            popup.Child = buyControl;

            popup.VerticalOffset = 10;
            popup.IsOpen = true;
        }

        void CheckTrialState()
        {
            // Reads the licence each time, as the user may have bought the app since the last
            // check.
            DetermineIsTrial();

            if (!IsTrial)
                return;

            CheckTrialPeriodExpired();
        }

        public static void Buy()
        {
            // Opens the Marketplace detail page for the application with this identifier.
            var marketplaceDetailTask = new Microsoft.Phone.Tasks.MarketplaceDetailTask() { ContentType = Microsoft.Phone.Tasks.MarketplaceContentType.Applications, ContentIdentifier = "00000000-0000-0000-0000-000000000000" };
            marketplaceDetailTask.Show();
        }
    }
}
