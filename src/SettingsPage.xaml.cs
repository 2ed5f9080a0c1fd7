/*
 * Loads and saves the calculator's combustion, price and unit choices through the app's
 * isolated-storage settings. The constructor fills the text boxes and checks one radio button from
 * whatever values are stored, and the calculate button writes the current values back under the
 * same three keys before going to the main page. Units are stored as the enum's name string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace OilCalculator
{
    /// <summary>
    /// Members are saved by name, so renaming one stops previously saved settings from parsing
    /// back.
    /// </summary>
    public enum Units
    {
        USA,
        UK,
        European
    }

    public partial class SettingsPage : PhoneApplicationPage
    {

        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        public SettingsPage()
        {
            InitializeComponent();

            // Get stuff from isolated storage, if it exists
            if (userSettings.Contains("Combustion"))
            {
                tbCombustion.Text = userSettings["Combustion"] as String;
            }

            if (userSettings.Contains("Price"))
            {
                tbPrice.Text = userSettings["Price"] as String;
            }

            if (userSettings.Contains("Units"))
            {
                // Parsing ignores case and reads back the name written by the click handler, for
                // example "UK" becomes Units.UK.
                Units units = (Units)Enum.Parse(typeof(Units), userSettings["Units"].ToString(), true);
                if (units == Units.USA)
                {
                    rbUSAUnits.IsChecked = true;
                }
                else if (units == Units.UK)
                {
                    rbUKUnits.IsChecked = true;
                }
                else
                {
                    rbEuropeanUnits.IsChecked = true;
                }

            }
        }

        private void butCalculate_Click(object sender, RoutedEventArgs e)
        {
            // Save to settings
            userSettings["Combustion"] = tbCombustion.Text;
            // Both texts are stored as typed, with no number check.
            userSettings["Price"] = tbPrice.Text;

            Units units;
            if (rbUSAUnits.IsChecked.Value)
            {
                units = Units.USA;
            }
            else if (rbUKUnits.IsChecked.Value)
            {
                units = Units.UK;
            }
            else
            {
                // European is chosen whenever neither of the first two buttons is checked.
                units = Units.European;
            }

            userSettings["Units"] = units.ToString();
            // All three keys are written before navigating away.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

        }
    
    }
}
