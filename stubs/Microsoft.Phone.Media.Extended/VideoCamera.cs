// Stand-in for the phone's camera (Microsoft.Phone.Media.Extended): a device, so it only records a file while the lamp is on.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;

namespace Microsoft.Phone
{
    public enum CameraSource { PrimaryCamera, FrontFacingCamera }

    /// <summary>
    /// Raises Initialized shortly after it is made. While recording, it writes its recording to a
    /// file in the app's isolated-storage root, and leaves it there.
    /// </summary>
    public class VideoCamera : IDisposable
    {
        private Timer initializing;
        private Stream recording;

        public VideoCamera(CameraSource source)
        {
            initializing = new Timer(delegate
            {
                if (Initialized != null)
                    Initialized(this, EventArgs.Empty);
            }, null, 500, Timeout.Infinite);
        }

        public event EventHandler Initialized;
        public bool LampEnabled { get; set; }
        public bool IsRecording { get { return recording != null; } }

        public void StartRecording()
        {
            if (recording != null)
                return;
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                recording = store.CreateFile("CameraRecording" + DateTime.Now.Ticks + ".mp4");
            recording.WriteByte(0);
            recording.Flush();
        }

        public void StopRecording()
        {
            if (recording != null)
                recording.Dispose();
            recording = null;
        }

        public void Dispose()
        {
            StopRecording();
            initializing.Dispose();
        }
    }

    /// <summary>Shows the camera's preview: here, nothing.</summary>
    public class CameraVisualizer : UIElement
    {
        public void SetSource(object source)
        {
        }
    }
}
