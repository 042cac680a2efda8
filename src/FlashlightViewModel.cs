using System.IO.IsolatedStorage;

namespace SystemView
{
    /// <summary>
    /// The flashlight list item. Its toggle (bound TwoWay to IsOn) turns the camera lamp on and
    /// off; LineTwo and the stored FlashlightStatus say "On" or "Off".
    /// </summary>
    public class FlashlightViewModel : ItemViewModel
    {
        /// <summary>
        /// Whether the lamp is on. Setting it asks the lamp to turn on or off and then shows
        /// the state the lamp really is in.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return ItemDataSource.SystemInfo.Flashlight != null && ItemDataSource.SystemInfo.Flashlight.IsLightOn();
            }
            set
            {
                if (value)
                {
                    ItemDataSource.SystemInfo.TryTurnOnLight();
                }
                else
                {
                    ItemDataSource.SystemInfo.TryTurnOffLight();
                }

                // Read back rather than taken from value: TryTurnOnLight is ignored while the
                // camera is still initializing.
                string status = IsOn ? "On" : "Off";
                IsolatedStorageSettings.ApplicationSettings[ItemDataSource.FlashlightStatus] = status;
                LineTwo = status;

                // Raised even when nothing changed, so a toggle that was refused flips back.
                NotifyPropertyChanged("IsOn");
            }
        }
    }
}
