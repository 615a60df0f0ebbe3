/*
 * Keeps the app's offline flag and site-maintenance flag, and tells listeners when the status
 * changes. The constructor hooks the connectivity event. Its handler refreshes IsOffline and turns
 * an "Online" message into "SiteUnderMaintenance" when the stored maintenance flag is set. It then
 * publishes through both MessagingCenter and the AppStatusChanged event. UpdateAppStatusAsync is
 * the only place that asks the auth service about maintenance, so the handler always works from
 * the last value stored there.
 */
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Interfaces.Http;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.Core.Repositories
{
    public class AppStatusHelper : IAppStatusHelper
    {
        #region Fields

        private readonly IConnectivity _connectivity;
        private readonly IAnalyticsService _analyticsService;

        #endregion

        #region Constructor (Dependency Injection)

        public AppStatusHelper(IConnectivity connectivity, IAnalyticsService analyticsService)
        {
            _connectivity = connectivity;
            _analyticsService = analyticsService;

            // From here on, IsOffline stays false until the first connectivity event or the first
            // UpdateAppStatusAsync call.
            _connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        void Connectivity_ConnectivityChanged(object sender, MessageEventArgs args)
        {
            if (args.IsNull()) return;

            //Keep track of the offline/online state of the app, so we don't need to perform the connection chcek each time we need it. Now it can read the value from this property.
            IsOffline = !_connectivity.IsConnected;

            // An "Offline" message passes through unchanged even while the maintenance flag is
            // set.
            if (args.Message == "Online")
            {
                args = IsSiteUnderMaintenance ? new MessageEventArgs("SiteUnderMaintenance") : args;
            }

            MessagingCenter.Instance.Send<object, MessageEventArgs>(this, "AppStatusChanged", args);
            AppStatusChanged?.Invoke(this, args);
        }

        #endregion

        #region Implementations

        public bool IsOffline { get; private set; }

        public bool IsSiteUnderMaintenance { get; private set; }

        public async Task UpdateAppStatusAsync(IAuthService authService, bool raiseEvent = true)
        {
            // Set before the maintenance check because that check skips when offline; with
            // raiseEvent false, only the flags change.
            IsOffline = !_connectivity.IsConnected;
            await CheckIfSiteIsUnderMaintenance(authService);
            if (!raiseEvent) return;

            // Unlike the connectivity handler, this raises only the event, not MessagingCenter.
            // Maintenance wins, so being offline with a previously stored true flag still reports
            // "SiteUnderMaintenance".
            var connectivityStatus = _connectivity.IsConnected ? "Online" : "Offline";
            AppStatusChanged?.Invoke(this,
                IsSiteUnderMaintenance
                    ? new MessageEventArgs("SiteUnderMaintenance")
                    : new MessageEventArgs(connectivityStatus));
        }

        public event EventHandler<MessageEventArgs> AppStatusChanged;

        private async Task CheckIfSiteIsUnderMaintenance(IAuthService authService)
        {
            if (authService is null || IsOffline) return;
            try
            {
                IsSiteUnderMaintenance = await authService.IsSiteUnderMaintenanceMode();
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, and the maintenance flag keeps its previous
                // value.
                _analyticsService.LogException(e);
            }
        }
        #endregion
    }
}
