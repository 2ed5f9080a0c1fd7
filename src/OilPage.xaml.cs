/*
 * Works out what a given volume of fuel costs and how far it will drive. It shares the consumption
 * and price values with the cost and distance pages through ApplicationSettings, loading them in
 * the constructor and writing each edit back. It takes its unit words from the stored Units value.
 * Calculate validates the boxes, then CalculateCost and CalculateDistance each read tbAmount
 * directly.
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
    public partial class OilPage : PhoneApplicationPage
    {
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        string volumeUnit;
        string distanceUnit;
        Units units;

        // Constructor
        public OilPage()
        {
            InitializeComponent();

            if (userSettings.Contains("Combustion"))
            {
                tbCombustion.Text = userSettings["Combustion"] as string;
            }

            if(userSettings.Contains("Price"))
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
            // The amount on this page is a volume, so its label uses the plural volume unit.
            lAmount.Text = "(in " + volumeUnit + "s)";
        }

        /// <summary>
        /// Consumption is per 100 distance units: 12 units at 8 per 100 gives 12 * 100 / 8 = 150.
        /// </summary>
        private float CalculateDistance()
        {
            float Combustion = System.Convert.ToSingle(tbCombustion.Text);
            float Amount = System.Convert.ToSingle(tbAmount.Text);
            // Validation turns a consumption of zero away, so the division stays finite.
            return (float)Math.Round(Amount * 100 / Combustion,2);
        }
        /// <summary>
        /// Volume times unit price, rounded to two decimals: 12 units at 4.5 gives 54.
        /// </summary>
        public float CalculateCost()
        {
            float Price =  System.Convert.ToSingle(tbPrice.Text);
            float Amount = System.Convert.ToSingle(tbAmount.Text);
            return (float)Math.Round(Amount * Price,2);
        }

        private void butCalculate_Click(object sender, RoutedEventArgs e)
        {
            // Only consumption needs a zero check, since price is only multiplied. Short-circuit
            // || keeps Convert.ToSingle from running until ChceckIfNumbers has succeeded.
            if ((tbCombustion.Text == "") || (tbPrice.Text == "") || (tbAmount.Text == "") || !(ChceckIfNumbers())
                || (System.Convert.ToSingle(tbCombustion.Text) == 0))
            {
                tblockResult.Text = "Wrong data format.";
                return;
            }


            //--- Calculating the solution.
            tblockResult.Text = "You will pay " + CalculateCost().ToString() + ", " +
                "this will be \r\nenough to drive " + CalculateDistance() + " " + distanceUnit + ".";
        }


        /// <summary>
        /// Saves the raw text on each change so the other calculator pages start with it.
        /// </summary>
        private void tbCombustion_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Combustion"] = tbCombustion.Text;
        }

        private void tbPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Price"] = tbPrice.Text;
        }

        /// <summary>
        /// Returns false as soon as any box fails to parse; empty text fails too.
        /// </summary>
        private bool ChceckIfNumbers()
        {
            float Test;
            if (!float.TryParse(tbAmount.Text, out Test)) return false;
            if (!float.TryParse(tbPrice.Text, out Test)) return false;
            if (!float.TryParse(tbCombustion.Text, out Test)) return false;
            return true;
        }
    }
}
