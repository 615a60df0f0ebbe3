/*
 * Reports whether the device is connected and raises an event carrying a message when that
 * changes.
 */
using SyreRa.Core.Entities.Events;
using System;

namespace SyreRa.Core.Entities.Interfaces.Http
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        event EventHandler<MessageEventArgs> ConnectivityChanged;
    }
}
