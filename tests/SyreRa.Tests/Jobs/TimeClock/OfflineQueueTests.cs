/*
 * Checks that a clock-in and clock-out made offline stay on the device, show as unsynced in the
 * entries list, and reach the store once the network returns. Connectivity is switched on the main
 * thread, and the Entries tab's view model, taken from the landing page at the start, is read for
 * IsSynced.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Pages.MainTabs.TimeClock;
using Xamarin.Essentials;
using Xunit;
using static SyreRa.Tests.Jobs.TimeClock.TimeClockOpen;

namespace SyreRa.Tests.Jobs.TimeClock
{
    [Collection("Jobs")]
    public class OfflineQueueTests
    {
        [Fact]
        public async Task OfflineAClockInAndOutAreQueuedShownSyncPendingThenSentByTheJobOnceOnline()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            var landing = (TimeClockLandingPageViewModel)(await run.WaitForPageAsync<TimeClockLandingPage>()).Model;
            var entries = (TimeClockEntriesViewModel)landing.TabsList[1].TemplatedView.Model;

            // Connectivity changes are made on the main thread, and the clock view model only sees
            // them once IsAppOffline turns true.
            AppRun.OnMain(() => Connectivity.NetworkAccess = NetworkAccess.None);
            await UntilAsync(() => clock.IsAppOffline);
            await TapButtonAsync(run, "clockInAction");
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            await TapButtonAsync(run, "clockOutAction");
            await UntilAsync(() => clock.ShowClockInView && !clock.IsBusy);
            EntriesTests.TapTab(run.CurrentPage, landing.TabsList[1].TabHeader);
            await UntilAsync(() => EntriesTests.Rows(entries).Single(e => e.EndTime?.Date == DateTime.Today) is { IsSynced: false });
            // While offline the store still holds only the sample's entry.
            Assert.Single(Entries(run, 2));

            AppRun.OnMain(() => Connectivity.NetworkAccess = NetworkAccess.Internet);

            // Going online, the queued entry is sent without any user action, so the store grows
            // to two rows.
            await UntilAsync(() => Entries(run, 2).Length == 2);
            // The list reloads as the app goes online; the job's report that comes within a second
            // of that reload leaves the list as it is, so the user pulls to refresh.
            await Task.Delay(1000);
            await TapAsync(entries.RefreshData);
            // A TimeEntryId above 1 shows that the row now carries the id the store gave it, not
            // the sample's.
            await UntilAsync(() => EntriesTests.Rows(entries).Single(e => e.EndTime?.Date == DateTime.Today) is { IsSynced: true, TimeEntryId: > 1 });
            var sent = Entries(run, 2).Single(e => (int)e["TimeEntryId"] != 1);
            Assert.NotNull(sent["EndTime"]);
            // The clock-in position sent is the device location set at the start.
            Assert.Equal(45.52, (double)sent["ClockInPosition"]["Latitude"]);
        }
    }
}
