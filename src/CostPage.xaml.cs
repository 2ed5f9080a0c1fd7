/*
 * Works out how much fuel a given sum of money buys and how far that fuel goes. The constructor
 * fills the consumption and price boxes from values shared with the distance and oil pages through
 * ApplicationSettings, and picks unit words from the stored Units value. The text-changed handlers
 * write edits back. Calculate validates all three boxes, then the result of CalculateAmount feeds
 * CalculateDistance.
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
    public partial class CostPage : PhoneApplicationPage
    {
        /// <summary>
        /// One settings dictionary shared by every page; the keys Combustion, Price and Units tie
        /// the pages together.
        /// </summary>
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        string volumeUnit;
        string distanceUnit;
        Units units;
        
        // Constructor
        public CostPage()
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

            // Without a stored Units value both unit strings stay null, and the labels below
            // concatenate them as empty text.
            if (userSettings.Contains("Units"))
            {
                // Parses the stored text ignoring case; MainPage writes it as the enum name when
                // no value exists yet.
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
            lAmount.Text = "(how much you want to spend)";
        }

        private void butCalculate_Click(object sender, RoutedEventArgs e)
        {
            // Because || short-circuits, the Convert.ToSingle zero checks only run after
            // ChceckIfNumbers has parsed every box, so they cannot throw on bad text.
            if ((tbCombustion.Text == "") || (tbPrice.Text == "") || (tbCost.Text == "") || !(ChceckIfNumbers())
                || (System.Convert.ToSingle(tbPrice.Text) == 0) || (System.Convert.ToSingle(tbCombustion.Text) == 0))
            {
                tblockResult.Text = "Wrong data format.";
                return;
            }

            //--- Calculating the solution.
            tblockResult.Text = "You can buy " + CalculateAmount().ToString() + " " + volumeUnit
                + "s of fuel, this\r\nwill be enough to drive "
                + CalculateDistance(CalculateAmount()) + " " + distanceUnit + ".";
        }
        /// <summary>
        /// Money divided by unit price, rounded to two decimals: a cost of 60 at a price of 4 gives
        /// 15.
        /// </summary>
        private float CalculateAmount()
        {
            float Price = System.Convert.ToSingle(tbPrice.Text);
            float Cost = System.Convert.ToSingle(tbCost.Text);
            // Validation turns a price or consumption of zero away, so the divisions stay finite.
            return (float)Math.Round(Cost / Price, 2);
        }
        /// <summary>
        /// Consumption is per 100 distance units, so distance is amount * 100 / consumption: 15
        /// units at 8 per 100 gives 187.5.
        /// </summary>
        private float CalculateDistance(float amount)
        {
            float Combustion = System.Convert.ToSingle(tbCombustion.Text);
            return (float)Math.Round((amount * 100) / Combustion, 2);
        }
        /// <summary>
        /// Each keystroke stores the raw text, even if it does not parse, so other pages and the
        /// next visit start with it.
        /// </summary>
        private void tbPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Price"] = tbPrice.Text;
        }

        private void tbCombustion_TextChanged(object sender, TextChangedEventArgs e)
        {
            userSettings["Combustion"] = tbCombustion.Text;
            
        }
        /// <summary>
        /// Returns false as soon as any box fails to parse; empty text fails too. Zero values are
        /// turned away by the caller.
        /// </summary>
        private bool ChceckIfNumbers()
        {
            float Test;
            if (!float.TryParse(tbCost.Text, out Test)) return false;
            if (!float.TryParse(tbPrice.Text, out Test)) return false;
            if (!float.TryParse(tbCombustion.Text, out Test)) return false;
            return true;
        }
    }
}
