/*
 * Holds the app status as two settable flags and lets a test fire AppStatusChanged on demand
 * through Raise; UpdateAppStatusAsync reads nothing from the auth service, leaves the flags
 * unchanged and raises no event, whatever raiseEvent is.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The app status as a test sets it.
    /// </summary>
    public class TestAppStatusHelper : IAppStatusHelper
    {
        public bool IsOffline { get; set; }

        public bool IsSiteUnderMaintenance { get; set; }

        public event EventHandler<MessageEventArgs> AppStatusChanged;

        public Task UpdateAppStatusAsync(IAuthService authService, bool raiseEvent = true) => Task.CompletedTask;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing instead of throwing.
        /// </summary>
        public void Raise(string message) => AppStatusChanged?.Invoke(this, new MessageEventArgs(message));
    }
}
