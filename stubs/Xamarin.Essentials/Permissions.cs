// Stand-in for Xamarin.Essentials.Permissions: each permission has the status a run sets, Granted
// when none is set (this machine asks the user nothing).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Checks and requests the app's permissions.
    /// </summary>
    public static class Permissions
    {
        private static readonly Dictionary<Type, PermissionStatus> _statuses = new Dictionary<Type, PermissionStatus>();

        /// <summary>
        /// Sets the status the permission reports from now on.
        /// </summary>
        public static void SetStatus<TPermission>(PermissionStatus status) where TPermission : BasePermission
        {
            lock (_statuses)
            {
                _statuses[typeof(TPermission)] = status;
            }
        }

        /// <summary>
        /// The permission's status.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission
        {
            lock (_statuses)
            {
                return Task.FromResult(_statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Granted);
            }
        }

        /// <summary>
        /// Asks for the permission; the answer is its status.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission =>
            CheckStatusAsync<TPermission>();

        /// <summary>
        /// Base of every permission.
        /// </summary>
        public abstract class BasePermission
        {
        }

        /// <summary>
        /// Location while the app is in use.
        /// </summary>
        public class LocationWhenInUse : BasePermission
        {
        }

        /// <summary>
        /// Reading shared storage.
        /// </summary>
        public class StorageRead : BasePermission
        {
        }

        /// <summary>
        /// Writing shared storage.
        /// </summary>
        public class StorageWrite : BasePermission
        {
        }
    }
}
