/*
 * Each test seeds or empties the isolated store, then drives the app with typed commands through
 * Phone.Run and checks the returned screens. screens[0] is the launch screen and screens[n]
 * follows the nth command. The tests share static state, the store and
 * LicenseInformation.BoughtInTest, so they run one at a time.
 */
using System;
using System.Linq;
using Microsoft.Phone.Marketplace;
using Xunit;

namespace OilCalculator.Tests
{
    public class TrialTests
    {
        const string Popup = "--- popup ---\nYour seven-day trial has ended. Buy the full version in the Marketplace.\n"
            + "[Buy now] (btnBuyNow)\n[Close] (btnClose)";

        [Fact]
        public void ExpiredTrialShowsTheBuyNowPopupOnceUntilClosed()
        {
            Phone.StoreFirstLaunch(DateTime.UtcNow.AddDays(-8));

            string[] screens = Phone.Run("tap btnClose", "tap butCost");

            Assert.EndsWith("[Buy] (butBuy)\n" + Popup, screens[0]);
            Assert.EndsWith("[Buy] (butBuy)", screens[1]);
            // screens[2] is the cost page, so the popup does not come back after Close.
            Assert.DoesNotContain("popup", screens[2]);
        }

        [Fact]
        public void TrialUnderSevenDaysOldShowsNoPopup()
        {
            Phone.StoreFirstLaunch(DateTime.UtcNow.AddDays(-6));

            Assert.DoesNotContain("popup", Phone.Run("tap butCost")[1]);
        }

        [Fact]
        public void BuyOpensTheMarketplaceAndTheReturnChecksTheTrialAgain()
        {
            Phone.StoreFirstLaunch(DateTime.UtcNow.AddDays(-8));

            // screens[2] follows Buy, screens[3] follows the cost tap and screens[4] follows Buy
            // now in the popup.
            string[] screens = Phone.Run("tap btnClose", "tap butBuy", "tap butCost", "tap btnBuyNow");

            Assert.StartsWith("Marketplace: detail page of Applications 00000000-0000-0000-0000-000000000000\n=== MainPage ===", screens[2]);
            Assert.DoesNotContain("popup", screens[2]);
            Assert.EndsWith("(how much you want to spend)\n[Calculate] (butCalculate)\n" + Popup, screens[3]);
            Assert.StartsWith("Marketplace: detail page of Applications", screens[4]);
        }

        [Fact]
        public void BoughtAppHidesBuyAndShowsNoPopup()
        {
            Phone.StoreFirstLaunch(DateTime.UtcNow.AddDays(-8));
            // The flag is static, so the finally block resets it and later tests see a trial
            // license again.
            LicenseInformation.BoughtInTest = true;
            try
            {
                string[] screens = Phone.Run("tap butCost");

                Assert.EndsWith("[Settings] (butSettings)", screens[0]);
                Assert.DoesNotContain("popup", screens[1]);
            }
            finally
            {
                LicenseInformation.BoughtInTest = false;
            }
        }

        [Fact]
        public void BackFromTheMainMenuClosesTheAppAlsoAfterSettingsOpenedANewOne()
        {
            Phone.EmptyStore();

            // The second back after Settings returns to MainPage at screens[7], and the third back
            // closes the app, so the last tap gets no screen.
            string[] screens = Phone.Run("tap butCost", "back", "tap butSettings", "type tbPrice 1.7", "tap butCalculate",
                "tap butOil", "back", "back", "tap butCost");

            Assert.StartsWith("=== CostPage ===", screens[1]);
            Assert.StartsWith("=== MainPage ===", screens[2]);
            Assert.StartsWith("=== MainPage ===", screens[7]);
            Assert.Equal("The app closed.\n", screens.Last());
            // A fresh run still shows the price typed in Settings, because it was kept in the
            // store.
            Assert.Contains("tbPrice: [1.7]", Phone.Run("tap butCost")[1]);
        }
    }
}
