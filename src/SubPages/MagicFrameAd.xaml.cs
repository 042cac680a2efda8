/*
 * Prompts the user to get an app from the store now or be reminded later, shown as a popup.
 * Constructing the control opens it at once inside a new Popup, so callers only create it and can
 * poll IsPopupOpen. Both buttons go through adAction, which records the choice via
 * Common.WriteMagicFrameInfo and then closes the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Tasks;

namespace SystemView.SubPages
{
    public partial class MagicFrameAd : UserControl
    {
        /// <summary>
        /// show popup dialog or not
        /// </summary>
        public bool IsPopupOpen
        {
            get
            {
                // Turns false once adAction has closed the popup after either button.
                return magicFrameAd != null && magicFrameAd.IsOpen;
            }
        }

        /// <summary>
        /// the popup dialog, which shows MagicFrame ad
        /// </summary>
        private Popup magicFrameAd;

        public MagicFrameAd()
        {
            InitializeComponent();

            magicFrameAd = new Popup();
            // The control becomes the popup's content, so it cannot also be placed in another
            // visual tree.
            magicFrameAd.Child = this;
            magicFrameAd.IsOpen = true;
        }

        private void ButtonNow_Click(object sender, RoutedEventArgs e)
        {
            adAction(null);
        }

        private void ButtonLater_Click(object sender, RoutedEventArgs e)
        {
            // Later records the current time as culture-formatted text; reading it back is left to
            // Common.
            adAction(DateTime.Now.ToString());
        }

        private void adAction(string dateTime)
        {
            // Null or empty selects the store path, which is what ButtonNow passes.
            if (string.IsNullOrEmpty(dateTime))
            {
                // transfer to Windows Phone marketplace, download application
                MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                marketplaceDetailTask.ContentIdentifier = "YOUR-MARKETPLACE-APP-ID";
                marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;

                // Any exception from Show is swallowed so the choice is still written and the
                // popup still closes.
                try
                {
                    marketplaceDetailTask.Show();
                }
                catch
                { }

                // Null marks the store choice, distinct from the timestamp written for Later.
                Common.WriteMagicFrameInfo(null);
            }
            else
            {
                Common.WriteMagicFrameInfo(dateTime);
            }

            // Reached on both paths, so either button dismisses the prompt.
            magicFrameAd.IsOpen = false;
        }
    }
}
