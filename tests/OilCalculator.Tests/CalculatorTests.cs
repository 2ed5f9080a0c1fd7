/*
 * xUnit tests that drive the oil calculator with typed phone commands and check the printed
 * screens and the stored settings. Each test empties the store first, then passes commands to
 * Phone.Run and gets back one screen per step. The start screen is at index 0 and the screen after
 * the n-th command is at index n. The checks cover the first start, the three calculator pages and
 * their arithmetic, the unit choice on the settings page, and values that carry across pages and
 * across two runs.
 */
using System;
using System.IO.IsolatedStorage;
using Xunit;

namespace OilCalculator.Tests
{
    public class CalculatorTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one and no test
        /// sees settings left behind by another.
        /// </summary>
        public CalculatorTests()
        {
            Phone.EmptyStore();
        }

        [Fact]
        public void FirstStartShowsTheMainMenuAndStoresUnitsAndFirstLaunchDate()
        {
            string[] screens = Phone.Run();

            Assert.Equal("=== MainPage ===\nOIL CALCULATOR\nmenu\n[Cost] (butCost)\n[Distance] (butDistance)\n[Oil] (butOil)\n"
                + "[Settings] (butSettings)\n[Buy] (butBuy)", screens[0]);
            // With no commands, the second screen holds only the closing line printed when input
            // ends.
            Assert.Equal("The app closed.\n", screens[1]);
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            Assert.Equal("USA", settings["Units"]);
            DateTime firstLaunch;
            Assert.True(settings.TryGetValue("FirstLaunchDate", out firstLaunch));
            // The comparison is with UtcNow, so the stored date must fall between now and one
            // minute earlier.
            Assert.InRange(DateTime.UtcNow - firstLaunch, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void CostPageGivesFuelAndDistanceForABudgetAndRejectsWrongData()
        {
            // Screen 1 follows tap butCost, screen 5 the first Calculate, screen 7 the Calculate
            // with "abc" and screen 9 the Calculate with an empty box.
            string[] screens = Phone.Run("tap butCost", "type tbCombustion 6.5", "type tbPrice 1.6", "type tbCost 50",
                "tap butCalculate", "type tbCost abc", "tap butCalculate", "type tbCost", "tap butCalculate");

            Assert.Contains("(for 100 miles)\n", screens[1]);
            Assert.Contains("(for one gallon)\n", screens[1]);
            // 50 / 1.6 = 31.25 gallons, and 31.25 / 6.5 × 100 = 480.769..., shown as 480.77 miles,
            // so consumption is read per 100 miles.
            Assert.EndsWith("You can buy 31.25 gallons of fuel, this\nwill be enough to drive 480.77 miles.", screens[5]);
            Assert.EndsWith("[Calculate] (butCalculate)\nWrong data format.", screens[7]);
            // "type tbCost" with no text empties the box, and an empty box is rejected the same
            // way as "abc".
            Assert.EndsWith("tbCost: []\n(how much you want to spend)\n[Calculate] (butCalculate)\nWrong data format.", screens[9]);
        }

        [Fact]
        public void DistancePageGivesFuelAndCostForADistance()
        {
            string[] screens = Phone.Run("tap butDistance", "type tbCombustion 6.5", "type tbPrice 1.6", "type tbDistance 250", "tap butCalculate");

            // 250 × 6.5 / 100 = 16.25 gallons, and 16.25 × 1.6 = 26.
            Assert.EndsWith("You should buy 16.25 gallons of fuel,\nyou will pay 26.", screens[5]);
        }

        [Fact]
        public void OilPageGivesCostAndDistanceForAnAmountOfFuel()
        {
            string[] screens = Phone.Run("tap butOil", "type tbCombustion 8", "type tbPrice 1.55", "type tbAmount 40", "tap butCalculate");

            // 40 × 1.55 = 62, and 40 / 8 × 100 = 500 miles.
            Assert.EndsWith("You will pay 62, this will be \nenough to drive 500 miles.", screens[5]);
        }

        [Fact]
        public void SettingsChoiceChangesTheUnitsOfTheCalculatorPages()
        {
            // The settings page has its own tbCombustion, tbPrice and butCalculate. Screen 5
            // expects the main page after that Calculate, and screen 6 expects the oil page to
            // show 7 and 1.4 in European units.
            string[] screens = Phone.Run("tap butSettings", "tap rbEuropeanUnits", "type tbCombustion 7", "type tbPrice 1.4",
                "tap butCalculate", "tap butOil", "back", "tap butSettings", "tap rbUKUnits", "tap butCalculate", "tap butCost");

            Assert.StartsWith("=== MainPage ===", screens[5]);
            Assert.Contains("tbCombustion: [7]\n(for 100 km)\n", screens[6]);
            Assert.Contains("tbPrice: [1.4]\n(for one liter)\n", screens[6]);
            Assert.Contains("(in liters)", screens[6]);
            // Screen 8 comes after settings is opened again, and the European choice must still be
            // checked there.
            Assert.Contains("( ) USA (miles per gallon) (rbUSAUnits)\n( ) UK (miles per imperial gallon) (rbUKUnits)\n"
                + "(o) European (litres per 100 km) (rbEuropeanUnits)", screens[8]);
            // After the switch to UK units, the cost page shows the same labels as with USA units.
            Assert.Contains("(for 100 miles)\n", screens[11]);
            Assert.Contains("(for one gallon)\n", screens[11]);
        }

        [Fact]
        public void ConsumptionAndPriceTypedOnOnePageComeBackAfterARestart()
        {
            string[] screens = Phone.Run("tap butOil", "type tbCombustion 8", "type tbPrice 1.55", "back", "tap butDistance");
            // Values typed on the oil page must show on the distance page in the same run.
            Assert.Contains("tbCombustion: [8]\n(for 100 miles)\nFuel price\ntbPrice: [1.55]", screens[5]);

            // The store is not emptied before this second run, so the values can only come from
            // what the first run saved.
            screens = Phone.Run("tap butSettings", "back", "tap butCost");

            // The settings page shows the same values, with no units line between them.
            Assert.Contains("tbCombustion: [8]\nFuel price\ntbPrice: [1.55]", screens[1]);
            Assert.Contains("tbCombustion: [8]\n(for 100 miles)\nFuel price\ntbPrice: [1.55]", screens[3]);
        }
    }
}
