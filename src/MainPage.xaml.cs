/*
 * Start page that routes to the cost, distance, oil and settings pages by relative URI. It makes
 * sure a Units setting exists before any calculator page reads it, and shows the buy button only
 * while App reports a trial licence.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace OilCalculator
{
    public partial class MainPage : PhoneApplicationPage
    {
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        // Constructor
        public MainPage()
        {
            InitializeComponent();

            if (!userSettings.Contains("Units"))
            {
                // Stored as the enum name text, which the calculator pages read back with
                // Enum.Parse.
                userSettings["Units"] = Units.USA.ToString();
            }

            // App.IsTrial is set by CheckTrialState on launch and on activation.
            if (!App.IsTrial)
            {
                butBuy.Visibility = Visibility.Collapsed;
            }
        }

        private void butCost_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/CostPage.xaml", UriKind.Relative));
        }

        private void butDistance_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/DistancePage.xaml", UriKind.Relative));
        }

        private void butOil_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/OilPage.xaml", UriKind.Relative));
        }
        private void butSettings_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        //--- Defining behaviour after back key is pressed.
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel is never set, so the back press still goes ahead; with the stack cleared
            // first it leaves the app instead of returning to an earlier page.
            if (NavigationService.CanGoBack)
            {
                // Removes one entry a pass until the stack is empty; removing from an empty stack
                // throws.
                while (NavigationService.CanGoBack)
                {
                    NavigationService.RemoveBackEntry();
                }
            }
        }

        private void butBuy_Click(object sender, RoutedEventArgs e)
        {
            App.Buy();
        }
    }
}
