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

        /// <summary>
        /// The single detector of the app.
        /// </summary>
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
            TimeSpan period = new TimeSpan(hours, minutes, seconds);
            lock (stateLock)
            {
                if (pollingTimer != null)
                {
                    pollingTimer.Dispose();
                }
                pollingTimer = new Timer(pollNetworkType, null, TimeSpan.Zero, period);
            }
        }

        /// <summary>
        /// Stops the polling; the last answer is kept.
        /// </summary>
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
        /// Gets the last network type the phone answered. Before the first answer the phone is
        /// asked here, on the caller's thread.
        /// </summary>
        public NetworkInterfaceType GetCurrentNetworkType()
        {
            lock (stateLock)
            {
                // The first request may still be waiting for the phone: its answer is awaited
                // rather than asking a second time.
                while (!currentNetworkType.HasValue && requestStatus == NetworkTypeRequestStatus.Started)
                {
                    Monitor.Wait(stateLock);
                }
                if (currentNetworkType.HasValue)
                {
                    return currentNetworkType.Value;
                }
            }
            return requestNetworkType();
        }

        private void pollNetworkType(object state)
        {
            requestNetworkType();
        }

        /// <summary>
        /// Asks the phone and keeps the answer. The lock is not held while asking, so a blocked
        /// request does not hold up the readers of the last answer.
        /// </summary>
        private NetworkInterfaceType requestNetworkType()
        {
            lock (stateLock)
            {
                requestStatus = NetworkTypeRequestStatus.Started;
            }

            bool answered = false;
            NetworkInterfaceType networkType = default(NetworkInterfaceType);
            try
            {
                networkType = Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType;
                answered = true;
            }
            finally
            {
                lock (stateLock)
                {
                    if (answered)
                    {
                        currentNetworkType = networkType;
                    }
                    // A failed request leaves the status as it was before any answer, so no
                    // reader waits for it.
                    requestStatus = currentNetworkType.HasValue ? NetworkTypeRequestStatus.Ended : NetworkTypeRequestStatus.Default;
                    Monitor.PulseAll(stateLock);
                }
            }
            return networkType;
        }
    }
}
