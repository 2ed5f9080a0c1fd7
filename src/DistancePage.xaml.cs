/*
 * Works out how much fuel a trip of a given distance needs and what it costs. Like the other
 * calculator pages, it preloads consumption and price from shared ApplicationSettings, picks unit
 * words from the stored Units value, and writes edited consumption and price back. Calculate
 * validates the three boxes, then the result of CalculateAmount feeds CalculateCost.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace OilCalculator
{
    public partial class DistancePage : PhoneApplicationPage
    {
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        string volumeUnit;
        string distanceUnit;
        Units units;

        // Constructor
        public DistancePage()
        {
            InitializeComponent();

            if (userSettings.Contains("Combustion"))
            {
                tbCombustion.Text = userSettings["Combustion"] as string;
            }

            if (userSettings.Contains("Price"))
            {
                tbPrice.Text = userSettings["Price"] as string;
            }

            // Without a stored Units value both unit strings stay null, and the labels below show
            // them as empty text.
            if (userSettings.Contains("Units"))
            {
                units = (Units)Enum.Parse(typeof(Units), userSettings["Units"].ToString(), true);

                if (units == Units.USA)
                {
                    volumeUnit = "gallon";
                    distanceUnit = "miles";
                }
                else if (units == Units.UK)
                {
                    volumeUnit = "gallon";
                    distanceUnit = "miles";
                }
                else
                {
                    volumeUnit = "liter";
                    distanceUnit = "km";
                }
            }

            lCombution.Text = "(for 100 " + distanceUnit + ")";
            lPrice.Text = "(for one " + volumeUnit + ")";
            lAmount.Text = "(in " + distanceUnit + ")";
        }

        /// <summary>
        /// Consumption is per 100 distance units: a distance of 250 at 8 per 100 gives 250 * 8 /
        /// 100 = 20, rounded to two decimals.
        /// </summary>
        public float CalculateAmount()
        {
            float Combustion = System.Convert.ToSingle(tbCombustion.Text);
            float Distance= System.Convert.ToSingle(tbDistance.Text);
            return (float)Math.Round(Distance * Combustion / 100,2);
        }
        /// <summary>
        /// Price times the already rounded amount: 20 units at 4.5 gives 90.
        /// </summary>
        public float CalculateCost(float amount)
        {
            float Price = System.Convert.ToSingle(tbPrice.Text);
            return (float)Math.Round(amount * Price, 2);
        }

        private void butCalculate_Click(object sender, RoutedEventArgs e)
        {
            // Nothing here divides, so there is no zero check; a consumption or price of zero just
            // gives results of 0.
            if ((tbCombustion.Text == "") || (tbPrice.Text == "") || (tbDistance.Text == "") || !(ChceckIfNumbers()))
            {
                tblockResult.Text = "Wrong data format.";
                return;
            }

            //--- Calculating the solution.
            tblockResult.Text = "You should buy " + CalculateAmount().ToString() + " " + volumeUnit
                + "s of fuel,\r\nyou will pay " + CalculateCost(CalculateAmount()) +".";
        }

        /// <summary>
        /// Writes the raw text on every change; the cost and oil pages read the same key.
        /// </summary>
        private void tbCombustion_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Combustion"] = tbCombustion.Text;
        }

        private void tbPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Price"] = tbPrice.Text;
        }

        private bool ChceckIfNumbers()
        {
            float Test;
            if (!float.TryParse(tbDistance.Text, out Test)) return false;
            if (!float.TryParse(tbPrice.Text, out Test)) return false;
            if (!float.TryParse(tbCombustion.Text, out Test)) return false;
            return true;
        }
    }
}
