/*
 * Runs AppStatus.UpdateAppStatusAsync with the connection and server answers set per test,
 * recording every AppStatusChanged message in order to check which status wins.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// How AppStatusHelper decides between online, offline and maintenance.
    /// </summary>
    [Collection("Core")]
    public class AppStatusHelperTests
    {
        /// <summary>
        /// The handler must be attached before the update runs, because messages raised earlier are
        /// not caught.
        /// </summary>
        static List<string> RecordStatusChanges(CoreParts core)
        {
            var messages = new List<string>();
            core.AppStatus.AppStatusChanged += (sender, args) => messages.Add(args.Message);
            return messages;
        }

        [Fact]
        public async Task OfflineSkipsTheMaintenanceCheck()
        {
            using var core = new CoreParts();
            var messages = RecordStatusChanges(core);
            core.Connectivity.IsConnected = false;

            await core.AppStatus.UpdateAppStatusAsync(core.Auth);

            Assert.True(core.AppStatus.IsOffline);
            Assert.Equal(new[] { "Offline" }, messages);
            // No request reached the server, so while offline the maintenance check is never made.
            Assert.Empty(core.Api.Requests);
        }

        [Fact]
        public async Task MaintenanceOutranksOnline()
        {
            using var core = new CoreParts();
            var messages = RecordStatusChanges(core);
            // Every path answers 200 with the body true, which the test expects to mean the site
            // is in maintenance.
            core.Api.Answer = path => (200, "true", null);

            await core.AppStatus.UpdateAppStatusAsync(core.Auth);
            // The later change to online still reports SiteUnderMaintenance, which gives the
            // second message.
            core.Connectivity.Change(true, "Online");

            Assert.True(core.AppStatus.IsSiteUnderMaintenance);
            Assert.Equal(new[] { "SiteUnderMaintenance", "SiteUnderMaintenance" }, messages);
        }

        [Fact]
        public async Task FailedMaintenanceCheckCountsAsOnline()
        {
            using var core = new CoreParts();
            var messages = RecordStatusChanges(core);
            // A 500 answer to the maintenance check is expected to leave the app Online, neither
            // in maintenance nor offline.
            core.Api.Answer = path => (500, "{}", null);

            await core.AppStatus.UpdateAppStatusAsync(core.Auth);

            Assert.False(core.AppStatus.IsSiteUnderMaintenance);
            Assert.Equal(new[] { "Online" }, messages);
        }
    }
}
