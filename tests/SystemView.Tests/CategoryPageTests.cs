/*
 * Drives the category pages through the phone with edited device profiles and checks what each
 * page lists. A temporary media folder gives the storage and contents pages known files, and
 * profile edits give the other pages fixed values. Each test picks single list rows out of the
 * screen text with Item. Tests that need a new app, such as those on timers or a missing network
 * type, run the phone as its own process and split its output at the "> " prompt.
 */
using System;
using System.IO;
using Xunit;

namespace SystemView.Tests
{
    public class CategoryPageTests : PhoneTest
    {
        private static string MediaFolder()
        {
            // The GUID in the folder name keeps each call's files apart. Pictures gets a.jpg of 3
            // MiB and b.jpg of 2 MiB, so the storage page sums them to 5MB and the contents page
            // counts 2. Music/Pop/Ann/First gets one mp3.
            string media = Path.Combine(Path.GetTempPath(), "systemview-media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(media, "Pictures"));
            Directory.CreateDirectory(Path.Combine(media, "Music", "Pop", "Ann", "First"));
            File.WriteAllBytes(Path.Combine(media, "Pictures", "a.jpg"), new byte[3 * 1024 * 1024]);
            File.WriteAllBytes(Path.Combine(media, "Pictures", "b.jpg"), new byte[2 * 1024 * 1024]);
            File.WriteAllText(Path.Combine(media, "Music", "Pop", "Ann", "First", "one.mp3"), "song");
            return media;
        }

        [Theory]
        [InlineData("status", "- boot time | ")]
        [InlineData("hardware", "- model | Lumia800")]
        [InlineData("storage", "- picture size | 5MB")]
        [InlineData("contents", "- pictures | 2")]
        [InlineData("connectivity", "- connection interface | Gsm")]
        [InlineData("other devices", "- fm frequency | 98.1")]
        [InlineData("region", "- time zone | ")]
        [InlineData("ids", "- live id | 0123abcd-0123abcd-0123abcd-0123abcd")]
        [InlineData("versions", "- firmware version | 9.9.9")]
        public void EachCategoryOpensWithTheEditedProfilesValuesAndBackReturns(string category, string expected)
        {
            // The ANID value has 32 hex digits after "A=", and the ids page shows them in lower
            // case as four groups of eight.
            Start("DeviceName=Lumia800", "DeviceManufacturer=NOKIA", "NetworkType=MobileBroadbandGsm", "MediaFolder=" + MediaFolder(),
                "FMRadioFrequency=98.1", "ANID=A=0123ABCD0123ABCD0123ABCD0123ABCD&E=1", "DeviceFirmwareVersion=9.9.9");

            string screen = Do("wait 1", "tap " + category, "wait 1");

            // Each category in the data opens a page under /SubPages/, and back must land on the
            // main page again.
            Assert.StartsWith("== /SubPages/", screen);
            Assert.Contains(expected, screen);
            Assert.StartsWith("== /MainPage.xaml ==", Do("back"));
        }

        [Fact]
        public void TimersMoveLocalTimeAndUpTimeAndFollowTheNetworkType()
        {
            // The timers belong to the app's process: they are disposed when it closes.
            string output = RunPhoneProcess(Profile("NetworkType=MobileBroadbandGsm"), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), true,
                "tap status", "wait 6", "show");

            // Index n holds the screen after the n-th typed line, so 1 is the status page as first
            // opened and 3 is the same page six seconds later. Both clocks must have moved, and
            // wifi must read Off for a GSM network.
            string[] screens = output.Split("> ");
            Assert.NotEqual(Item(screens[1], "local time"), Item(screens[3], "local time"));
            Assert.NotEqual(Item(screens[1], "up time"), Item(screens[3], "up time"));
            Assert.Equal("- wifi | Off | (star.off)", Item(screens[3], "wifi"));
        }

        [Fact]
        public void AProfileWithoutMediaOrNetworkHasAnEmptyLibraryAndNoNetwork()
        {
            // The network type is kept by the app's process, so the phone runs as its own.
            string output = RunPhoneProcess(Profile("MediaFolder=", "NetworkType="), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), true,
                "tap contents", "back", "tap connectivity", "back", "tap hardware");

            string[] screens = output.Split("> ");
            // With MediaFolder dropped there are no songs, and with NetworkType dropped there is
            // no interface. The model comes unchanged from the default profile.
            Assert.Equal("- songs | 0 | (star.off)", Item(screens[1], "songs"));
            Assert.Equal("- connection interface | None | (star.off)", Item(screens[3], "connection interface"));
            Assert.Equal("- model | SGH-i917 | (star.off)", Item(screens[5], "model"));
        }

        [Fact]
        public void ContentsRefreshReadsTheMediaLibraryAgain()
        {
            string media = MediaFolder();
            Start("MediaFolder=" + media);
            Do("tap contents");
            // The new picture is written after the page has read the folder, so the count goes
            // from 2 to 3 only through refresh.
            File.WriteAllText(Path.Combine(media, "Pictures", "c.jpg"), "new");

            Assert.Equal("- pictures | 3 | (star.off)", Item(Do("tap refresh"), "pictures"));
        }

        [Theory]
        [InlineData("1610612736", "- total ram | 1.5GB")]
        [InlineData("1073741824", "- total ram | 1024MB")]
        [InlineData("", "- total ram | unknown")]
        public void RamIsShownInGigabytesAboveOneGigabyteAndUnknownWithoutTheTotal(string bytes, string expected)
        {
            // 1610612736 bytes is 1.5 GiB and shows as 1.5GB. Exactly 1073741824 bytes is not
            // above one gigabyte, so it shows as 1024MB. An empty value drops the key, and then
            // both total and free ram read unknown.
            Start("DeviceTotalMemory=" + bytes);

            string screen = Do("tap storage", "tap refresh");

            Assert.Contains(expected, screen);
            Assert.Equal(bytes == "", Item(screen, "free ram").Contains("unknown"));
        }

        [Fact]
        public void IdsAreFormattedAndMissingOnesSaySo()
        {
            // The empty ANID removes the live id. The 20 digits of the unique id split into two
            // groups of eight and a last group of four.
            Start("ANID=", "DeviceUniqueId=00112233445566778899");

            string screen = Do("tap ids");

            Assert.Contains("- live id | unknown", screen);
            Assert.Contains("- device id | 00112233-44556677-8899", screen);
        }
    }
}
