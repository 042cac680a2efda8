/*
 * Exercises the location page with the location setting allowed or denied. It checks the fix,
 * address and map rows, the texts sent by SMS and email, and the cached data kept after a denial.
 * It also checks the watcher status messages on the status page.
 */
using Xunit;

namespace SystemView.Tests
{
    public class LocationTests : PhoneTest
    {
        [Fact]
        public void AllowedLocationShowsTheFixAddressAndMapAndSendsThemBySmsAndEmail()
        {
            Start();
            Assert.Contains("(o) Allow", Do("wait 1", "tap settings", "tap Allow"));

            string screen = Do("back", "tap location", "wait 3");

            Assert.Equal("- gps location | longitude:-122.130, latitude:47.640, altitude:45.000 | (star.off)", Item(screen, "gps location"));
            Assert.Equal("- approx address | One Microsoft Way, Redmond, WA 98052, USA | (star.off)", Item(screen, "approx address"));
            Assert.Equal("- area map | http://maps.google.com/maps?t=m&q=loc:47.640,-122.130&z=14 | [map 47.640, -122.130 zoom 14] | (star.off)", Item(screen, "area map"));
            // The SMS body joins the fix, the address and the map link with " / ", while the email
            // body labels each value with its row name.
            Assert.Contains("task: sms to= body=longitude:-122.130, latitude:47.640, altitude:45.000 / One Microsoft Way, Redmond, WA 98052, USA / http://maps.google.com/maps?t=m&q=loc:47.640,-122.130&z=14 / ", Do("tap sms"));
            Assert.Contains("body=gps location: longitude:-122.130, latitude:47.640, altitude:45.000 / approx address: One Microsoft Way", Do("tap email"));
            Assert.Contains("subject=My current location (", Screen);
        }

        [Fact]
        public void DeniedLocationSaysOffKeepsTheCachedFixMarkedAndIsReadBackAtTheNextStart()
        {
            Start();
            // This allows location, reads a fix and then denies location, so the later visit must
            // show the fix as cached.
            Do("wait 1", "tap settings", "tap Allow", "back", "tap location", "wait 3", "back", "tap settings", "tap Don't allow", "back");

            string screen = Do("tap location", "wait 1");
            Assert.Contains("- gps location | longitude:-122.130, latitude:47.640, altitude:45.000 (cached data) |", screen);
            Assert.Contains("| (cached data) | [map 47.640, -122.130 zoom 14] |", Item(screen, "area map"));
            Assert.Equal("- location service | Off | (star.off)", Item(Do("back", "tap other devices"), "location service"));

            // The denial must survive a restart, with the settings page still marking "Don't
            // allow".
            Phone.Close();
            Start();
            Assert.Contains("(o) Don't allow", Do("tap settings"));
        }

        [Theory]
        [InlineData("LocationPermission=Denied", "You have disabled the Location Service on device")]
        [InlineData("Location=", "Service is on, but cannot get location data.")]
        public void TheWatcherStatusIsReportedOnTheStatusPage(string profileEdit, string expected)
        {
            Start(profileEdit);

            string screen = Do("wait 1", "tap settings", "tap Allow", "back", "tap status", "wait 2");

            Assert.Equal("- location service | " + expected + " | (star.off)", Item(screen, "location service"));
            Assert.Equal("- gps location | no data | (star.off)", Item(screen, "gps location"));
        }
    }
}
