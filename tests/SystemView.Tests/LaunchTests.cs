/*
 * Checks that the first screen is the main page and lists all eleven categories, with the other
 * devices row showing its description.
 */
using Xunit;

namespace SystemView.Tests
{
    public class LaunchTests : PhoneTest
    {
        [Fact]
        public void MainPageListsTheElevenCategoriesWithTheirDescriptions()
        {
            string screen = Start();

            Assert.StartsWith("== /MainPage.xaml ==", screen);
            foreach (string category in new[] { "status", "flashlight", "location", "hardware", "storage", "contents", "connectivity", "other devices", "region", "ids", "versions" })
                Assert.NotNull(Item(screen, category));
            Assert.Equal("- other devices | GPS, compass, gyroscope, fm radio", Item(screen, "other devices"));
        }
    }
}
