using System;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Interfaces.Http;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// The network state as a test sets it.
    /// </summary>
    public class TestConnectivity : IConnectivity
    {
        public bool IsConnected { get; set; } = true;

        public event EventHandler<MessageEventArgs> ConnectivityChanged;

        /// <summary>
        /// Sets the state and reports the change as the device would.
        /// </summary>
        public void Change(bool isConnected, string message)
        {
            IsConnected = isConnected;
            ConnectivityChanged?.Invoke(this, new MessageEventArgs(message));
        }
    }
}
