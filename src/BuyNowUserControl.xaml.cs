/*
 * Shows the buy prompt inside a popup that App opens once the trial period has run out. Buy now
 * hands off to App.Buy, and close hides the hosting popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Tasks;

namespace OilCalculator
{
    public partial class BuyNowUserControl : UserControl
    {
        private Popup popup;

        /// <summary>
        /// Chains to the popup constructor with null, so the close button then does nothing.
        /// </summary>
        public BuyNowUserControl()
            : this(null)
        {
        }

        public BuyNowUserControl(Popup popup)
        {
            InitializeComponent();

            this.popup = popup;
        }

        //--- Defining the behaviour after the 'Buy now' button is pressed
        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            App.Buy();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }
    }
}
