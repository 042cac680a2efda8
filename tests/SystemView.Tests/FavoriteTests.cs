/*
 * Checks that starring a row puts it on the main page and that unstarring it there removes it.
 * Favorites are kept in Favorite.data in the isolated store, written on deactivation and read at
 * start. The restart case runs two phone processes over one store folder.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

namespace SystemView.Tests
{
    public class FavoriteTests : PhoneTest
    {
        [Fact]
        public void StarredItemsShowOnTheMainPageUnstarRemovesThemAndTheRestSurviveARestart()
        {
            string profile = Profile();
            string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            // Index 3 follows "star wifi" on the status page and index 4 the main page after back.
            // Index 7 is the main page after starring the model, and index 8 the main page after
            // unstarring wifi there.
            string[] screens = RunPhoneProcess(profile, store, true,
                "tap status", "wait 3", "star wifi", "back", "tap hardware", "star model", "back", "star wifi").Split("> ");
            string restarted = RunPhoneProcess(profile, store, true, "show");

            Assert.Equal("- wifi | On | (star.on)", Item(screens[3], "wifi"));
            Assert.Equal("- wifi | On | (star.on)", Item(screens[4], "wifi"));
            Assert.Equal("- model | SGH-i917 | (star.on)", Item(screens[7], "model"));
            Assert.Null(Item(screens[8], "wifi"));
            Assert.Equal("- model | SGH-i917 | (star.on)", Item(restarted, "model"));
            Assert.Null(Item(restarted, "wifi"));
        }

        [Fact]
        public void AStoredNameTheDataSourceDoesNotKnowIsListedEmptyBesideTheKnownOnes()
        {
            // The file holds one name per line. The unknown name shows as an empty "- " row under
            // favorites, while model shows with its value.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile("Favorite.data")))
                writer.Write("no such item\nmodel\n");

            string screen = Start();

            Assert.Contains("- model | SGH-i917 | (star.on)", screen);
            Assert.Contains("favorites\n- \n", screen.Replace("\r", ""));
        }

        [Fact]
        public void DeactivationWritesTheFavourites()
        {
            Start();
            Do("tap ids", "star device id", "deactivate");

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(store.OpenFile("Favorite.data", FileMode.Open)))
                Assert.Equal("device id", reader.ReadToEnd().Trim());
            Assert.Contains("(star.on)", Item(Do("activate"), "device id"));
        }
    }
}
