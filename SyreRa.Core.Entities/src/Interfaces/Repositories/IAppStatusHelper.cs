using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Interfaces.Services;

using System;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Represents a repository object that will hydrate with all the status for the app.
    /// This information includes:
    /// 1. Whether the site is under maintenance
    /// 2. Whether a user can access offline mode or not.
    /// </summary>
    public interface IAppStatusHelper
    {
        /// <summary>
        /// Gets a value indicating whether this instance is offline.
        /// </summary>
        /// <value><c>true</c> if this instance is offline; otherwise, <c>false</c>.</value>
        bool IsOffline { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is site under maintenance.
        /// </summary>
        /// <value><c>true</c> if this instance is site under maintenance; otherwise, <c>false</c>.</value>
        bool IsSiteUnderMaintenance { get; }

        /// <summary>
        /// Updates the app status async.
        /// </summary>
        /// <returns>The app status async.</returns>
        /// <param name="authService">Auth service.</param>
        /// <param name="raiseEvent">Indicates whether the event AppStatusChanged should be raised</param>
        Task UpdateAppStatusAsync(IAuthService authService, bool raiseEvent = true);

        /// <summary>
        /// Event that gets raised when the AppStautus Changes, In this case because the site goes down or comes back up for maintenance.
        /// </summary>
        event EventHandler<MessageEventArgs> AppStatusChanged;
    }
}
