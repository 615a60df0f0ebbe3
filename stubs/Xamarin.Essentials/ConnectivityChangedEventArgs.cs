// Stand-in for Xamarin.Essentials.ConnectivityChangedEventArgs (the network access after a change).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Tells the network access after it changed.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data.
        /// </summary>
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        /// <summary>
        /// The network access now.
        /// </summary>
        public NetworkAccess NetworkAccess { get; }
    }
}
