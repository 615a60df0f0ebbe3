/*
 * Turns Xamarin.Essentials connectivity changes into one of four string labels raised through the
 * IConnectivity event, and answers IsConnected from the current platform state. The constructor
 * subscribes to the static platform event and nothing here unsubscribes, so the handler stays
 * attached while the process runs. Adding and removing subscribers both take the same lock.
 */
using System;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Interfaces.Http;

namespace SyreRa.Core.Http
{
    public class ConnectivityHelper : IConnectivity
    {
        public ConnectivityHelper()
        {
            Xamarin.Essentials.Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        void OnConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {
            // Only three access levels get their own label; every other value, such as None or
            // Unknown, is reported as Offline.
            switch (e.NetworkAccess)
            {
                case Xamarin.Essentials.NetworkAccess.ConstrainedInternet:
                    ConnectivityChanged?.Invoke(this, new MessageEventArgs("RestrictedInternet"));
                    break;

                case Xamarin.Essentials.NetworkAccess.Local:
                    ConnectivityChanged?.Invoke(this, new MessageEventArgs("LocalOnly"));
                    break;

                case Xamarin.Essentials.NetworkAccess.Internet:
                    ConnectivityChanged?.Invoke(this, new MessageEventArgs("Online"));
                    break;

                default:
                    ConnectivityChanged?.Invoke(this, new MessageEventArgs("Offline"));
                    break;
            }
        }

        /// <summary>
        /// True only for full Internet access; ConstrainedInternet and Local both count as not
        /// connected.
        /// </summary>
        public bool IsConnected => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

        event EventHandler<MessageEventArgs>? ConnectivityChanged;
        private readonly object _objectLock = new object();
        /// <summary>
        /// Explicit implementation, so outside code subscribes through IConnectivity and the
        /// handlers are stored on the private backing event above.
        /// </summary>
        event EventHandler<MessageEventArgs>? IConnectivity.ConnectivityChanged
        {
            add
            {
                lock (_objectLock)
                {
                    ConnectivityChanged += value;
                }
            }
            remove
            {
                lock (_objectLock)
                {
                    ConnectivityChanged -= value;
                }
            }
        }
    }
}
