/*
 * Covers the start-up popups, the ad, quitting from the main page and the busy indicator. Restart
 * closes the phone and starts a new one on the default profile. Settings in the isolated store
 * carry over, because the store is emptied only when each test's class instance is built.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

namespace SystemView.Tests
{
    public class LifecycleTests : PhoneTest
    {
        private string Restart()
        {
            Phone.Close();
            return Start();
        }

        [Fact]
        public void TheNotificationShowsOnTheFirstStartOnlyAndBackIsCancelledWhileItIsOpen()
        {
            Assert.Contains("-- popup --", Start());
            // Back is swallowed while the notification is open: the popup stays, and the page is
            // still the main page.
            Assert.Contains("[OK]", Do("back"));
            Assert.StartsWith("== /MainPage.xaml ==", Screen);

            Assert.DoesNotContain("-- popup --", Do("tap OK"));
            string screen = Restart();
            Assert.DoesNotContain("[OK]", screen);
            // After OK the notice does not return, and the second start shows the ad popup with
            // its later button instead.
            Assert.Contains("[later]", screen);
        }

        [Fact]
        public void TheAdAskedLaterStaysAwayForADay()
        {
            Start();
            Do("tap OK");
            Restart();
            Do("tap later");
            Assert.DoesNotContain("-- popup --", Restart());
            Phone.Close();

            // A MagicFrameInfo time one day and one minute in the past puts the "later" choice
            // past its day, so the ad shows again.
            IsolatedStorageSettings.ApplicationSettings["MagicFrameInfo"] = DateTime.Now.AddDays(-1).AddMinutes(-1).ToString();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Assert.Contains("[install now]", Start());
        }

        [Fact]
        public void InstallingTheAdOpensTheMarketplaceAndItNeverShowsAgain()
        {
            Start();
            Do("tap OK");
            Restart();

            Assert.Contains("task: marketplace Applications ", Do("tap install now"));
            Assert.DoesNotContain("-- popup --", Restart());
        }

        [Fact]
        public void BackOnTheMainPageEndsTheAppWithItsFavouritesWritten()
        {
            Start();
            Do("tap OK", "tap ids", "star device id");
            Assert.StartsWith("== /MainPage.xaml ==", Do("back"));

            string output = Do("back");

            Assert.Contains("app ended by QuitException", output);
            Assert.False(Phone.Running);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(store.OpenFile("Favorite.data", FileMode.Open)))
                Assert.Equal("device id", reader.ReadToEnd().Trim());
        }

        [Fact]
        public void TheBusyBarShowsWhileLookupsRun()
        {
            Start();
            Do("tap OK", "wait 1");

            // Raising the active item count shows "(busy)", and lowering it again clears it.
            ItemDataSource.SystemInfo.ActiveItemsUp();
            Assert.Contains("(busy)", Do("show"));
            ItemDataSource.SystemInfo.ActiveItemsDown();
            Assert.DoesNotContain("(busy)", Do("show"));
        }
    }
}
