using System;
using System.Threading;
using NetworkInterfaceType = Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType;

namespace SystemView
{
    /// <summary>
    /// Keeps the phone's current network type. Asking the phone can block, so a timer asks it on
    /// a pool thread and readers get the last answer.
    /// </summary>
    public class NetworkDetector
    {
        private static readonly NetworkDetector instance = new NetworkDetector();

        public static NetworkDetector Instance
        {
            get { return instance; }
        }

        private readonly object stateLock = new object();
        private Timer pollingTimer;
        private NetworkTypeRequestStatus requestStatus = NetworkTypeRequestStatus.Default;
        // Null until the phone has answered once.
        private NetworkInterfaceType? currentNetworkType;

        private NetworkDetector()
        {
        }

        /// <summary>
        /// Asks the phone's network type at once and then at the given period, replacing any
        /// polling that runs already.
        /// </summary>
        public void SetNetworkPolling(int hours, int minutes, int seconds)
        {
            lock (stateLock)
            {
                DisableNetworkPolling();
                pollingTimer = new Timer(pollNetworkType, null, TimeSpan.Zero, new TimeSpan(hours, minutes, seconds));
            }
        }

        public void DisableNetworkPolling()
        {
            lock (stateLock)
            {
                if (pollingTimer != null)
                {
                    pollingTimer.Dispose();
                    pollingTimer = null;
                }
            }
        }

        /// <summary>
        /// Gets the last network type the phone answered; before the first answer the phone is
        /// asked here, on the caller's thread.
        /// </summary>
        public NetworkInterfaceType GetCurrentNetworkType()
        {
            lock (stateLock)
            {
                if (currentNetworkType.HasValue)
                {
                    return currentNetworkType.Value;
                }
            }
            return requestNetworkType();
        }

        private void pollNetworkType(object state)
        {
            // A request the phone has not answered yet is not stacked with another one.
            lock (stateLock)
            {
                if (requestStatus == NetworkTypeRequestStatus.Started)
                {
                    return;
                }
            }
            requestNetworkType();
        }

        private NetworkInterfaceType requestNetworkType()
        {
            lock (stateLock)
            {
                requestStatus = NetworkTypeRequestStatus.Started;
            }
            NetworkInterfaceType networkType = Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType;
            lock (stateLock)
            {
                currentNetworkType = networkType;
                requestStatus = NetworkTypeRequestStatus.Ended;
            }
            return networkType;
        }
    }
}
