// Stand-in for Xamarin.Essentials.Connectivity: reports this machine's network, and lets a run set
// it.
using System;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's network access and its changes.
    /// </summary>
    public static class Connectivity
    {
        private static NetworkAccess? _networkAccess;

        /// <summary>
        /// Raised when NetworkAccess is set to another value.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// The network access: the value last set, else Internet when this machine has a network
        /// interface up other than loopback, else Local.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => _networkAccess ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.Local);
            set
            {
                var changed = value != NetworkAccess;
                _networkAccess = value;
                if (changed)
                {
                    ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
                }
            }
        }
    }
}
