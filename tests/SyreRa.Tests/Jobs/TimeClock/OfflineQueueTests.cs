using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Shiny;
using Shiny.Jobs;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using Xamarin.Essentials;
using Xunit;
using static SyreRa.Tests.Jobs.TimeClock.TimeClockOpen;

namespace SyreRa.Tests.Jobs.TimeClock
{
    [Collection("Jobs")]
    public class OfflineQueueTests
    {
        [Fact]
        public async Task ClockInOfflineIsQueuedShownUnsyncedThenReplayedByTheSyncJobOnceOnline()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            var jobs = (JobManager)ShinyHost.Resolve<IJobManager>();
            await jobs.Cancel("TimeClockSyncJob");

            AppRun.OnMain(() => Connectivity.NetworkAccess = NetworkAccess.None);
            await UntilAsync(() => clock.IsAppOffline);
            await TapAsync(clock.ClockIn);
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            Assert.DoesNotContain(Entries(run, 2), e => e["EndTime"] == null || e["EndTime"].Type == JTokenType.Null);

            var entries = (TimeClockEntriesViewModel)Autofac.ResolutionExtensions.Resolve<SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock.ITimeClockEntriesViewModel>(SyreRa.Core.Initializers.CoreInitializer.Container);
            await TapAsync(entries.RefreshData);
            await UntilAsync(() => entries.EntriesDisplayList.SelectMany(d => d).Any(e => !e.IsSynced));

            AppRun.OnMain(() => Connectivity.NetworkAccess = NetworkAccess.Internet);
            await UntilAsync(() => jobs.Jobs.Any(j => j.Identifier == "TimeClockSyncJob"));
            JobRunResult result = await jobs.Run("TimeClockSyncJob");

            Assert.Null(result.Exception);
            var synced = Entries(run, 2).Single(e => e["EndTime"] == null || e["EndTime"].Type == JTokenType.Null);
            Assert.NotEqual(Guid.Empty, (Guid)synced["EntryGUID"]);
        }
    }
}
