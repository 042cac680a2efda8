/*
 * Tests the flashlight page, the camera-backed flashlight object and the storage cleanup. It reads
 * the isolated store's file list and the application settings directly.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using Xunit;

namespace SystemView.Tests
{
    public class FlashlightTests : PhoneTest
    {
        private static string[] StoreFiles()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.GetFileNames("*");
        }

        [Fact]
        public void TheToggleIsIgnoredBeforeTheCameraIsReadyThenTurnsTheLampOnAndOff()
        {
            Start();
            // This first tap comes before the camera is ready, so the lamp stays Off. A second
            // later the tap lights it, idle detection is turned off and a CameraRecording file
            // appears in the store.
            Assert.Equal("- flashlight | Off | [ ] light | (star.off)", Item(Do("tap flashlight", "tap light"), "flashlight"));

            Assert.Equal("- flashlight | On | [x] light | (star.off)", Item(Do("wait 1", "tap light"), "flashlight"));
            Assert.Equal(IdleDetectionMode.Disabled, PhoneApplicationService.Current.UserIdleDetectionMode);
            Assert.Contains(StoreFiles(), f => f.StartsWith("CameraRecording"));

            Assert.Equal("- flashlight | Off | [ ] light | (star.off)", Item(Do("tap light"), "flashlight"));
            Assert.Equal("Off", IsolatedStorageSettings.ApplicationSettings["FlashlightStatus"]);
            Assert.Equal(IdleDetectionMode.Enabled, PhoneApplicationService.Current.UserIdleDetectionMode);
        }

        [Fact]
        public void AFlashlightDisposedWhileItsCameraStartsCanBeStartedAgain()
        {
            var flashlight = new VideoCameraFlashlight(new Grid());
            flashlight.Initialize();
            // Disposing right after Initialize catches the camera while it is still starting. The
            // second Initialize and a one-second sleep must still give a working lamp.
            flashlight.DisposeFlash();

            flashlight.Initialize();
            Thread.Sleep(1000);
            flashlight.TurnOn();
            Assert.True(flashlight.IsLightOn());
        }

        [Fact]
        public void StorageCleanupDeletesLeftoverRecordingsAndKeepsTheAppsOwnFiles()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in new[] { "Hardware.data", "Favorite.data", "__ApplicationSettings", "CameraRecording1.mp4" })
                    store.CreateFile(file).Dispose();

            Common.CleanStorageRoot(0);

            // Ordinal order puts capital letters before the underscore, so the expected list has a
            // fixed order. The recording must be gone and the three app files must remain.
            Assert.Equal(new[] { "Favorite.data", "Hardware.data", "__ApplicationSettings" }, StoreFiles().OrderBy(f => f, System.StringComparer.Ordinal));
        }
    }
}
