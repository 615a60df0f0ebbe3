/*
 * Drives the time clock through its native buttons and view model commands, with
 * Geolocation.DeviceLocation set before each run to give or withhold a position. The TimeClockOpen
 * helpers open the clock, tap buttons and wait. Entries(run, 2) reads the stored time entries, so
 * each step checks both what the clock shows and what was saved. Tests cover clock in, notes,
 * project switch and clock out; the entries list and details; a missing location; entries changed
 * on the server behind the app; and the timer stopping when the app goes to the background.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Pages.MainTabs.TimeClock;
using Xamarin.Essentials;
using Xunit;
using static SyreRa.Tests.Jobs.TimeClock.TimeClockOpen;

namespace SyreRa.Tests.Jobs.TimeClock
{
    [Collection("Jobs")]
    public class ClockTests
    {
        [Fact]
        public async Task ClockInOnAProjectWithNotesThenSwitchToAnotherProjectThenClockOutWithThePosition()
        {
            // This position is what the stored entry's ClockInPosition later reports, with
            // latitude 45.52.
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            Assert.True(clock.ShowClockInView);

            // Picks go to the picker page and back. This project and activity become ProjectId 11
            // and CostCodeId 2 on the stored entry.
            await PickAsync(run, clock, "Project", "Cedar St Kitchen");
            await PickAsync(run, clock, "Activity", "Travel");
            await TapButtonAsync(run, "clockInAction");
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            // Exactly one entry is open while clocked in, and that is the one checked.
            var first = Entries(run, 2).Single(e => e["EndTime"] == null);
            Assert.Equal(11, (int)first["ProjectId"]);
            Assert.Equal(2, (int)first["CostCodeId"]);
            Assert.Equal(45.52, (double)first["ClockInPosition"]["Latitude"]);
            // Just after clocking in, the current entry reads 00:00 and the day total reads 0:00,
            // which are two different formats.
            Assert.Equal("00:00", clock.LoggedTimeForCurrentEntry);
            Assert.Equal("0:00", clock.LoggedTimeForTheDay);

            await TapAsync(clock.NotesClicked);
            var notes = await ModelAsync<ClockOutNotesPage, ClockOutNotesPageViewModel>(run);
            notes.NotesText = "Cabinets hung";
            notes.SaveNotes.Execute(null);
            // Saving returns to the clock, whose NotesText updates in the background, so the test
            // waits for it.
            await UntilAsync(() => clock.NotesText == "Cabinets hung");

            // Starting, cancelling and starting a switch again checks that cancelling leaves the
            // clock able to switch.
            await TapButtonAsync(run, "startSwitchAction");
            await TapButtonAsync(run, "cancelSwitchAction");
            await TapButtonAsync(run, "startSwitchAction");
            await PickAsync(run, clock, "Project", "Park Residence");
            await TapButtonAsync(run, "completeSwitchAction");
            // A completed switch closes the first entry and opens a new one, so the store holds
            // three entries with one open. All conditions are polled together because the view and
            // the store update at different moments.
            await UntilAsync(() => !clock.IsSwitchInProgress && !clock.IsBusy && Entries(run, 2).Count(e => e["EndTime"] == null) == 1 && Entries(run, 2).Length == 3);
            // first still points at the stored entry, so it now shows the saved note and an end
            // time.
            Assert.Equal("Cabinets hung", (string)first["Note"]);
            Assert.NotNull(first["EndTime"]);
            // The new open entry belongs to the project chosen during the switch.
            Assert.Equal(10, (int)Entries(run, 2).Single(e => e["EndTime"] == null)["ProjectId"]);

            await TapButtonAsync(run, "clockOutAction");
            await UntilAsync(() => clock.ShowClockInView && !clock.IsBusy);
            // After clocking out, no stored entry is left open.
            Assert.DoesNotContain(Entries(run, 2), e => e["EndTime"] == null);
        }

        [Fact]
        public async Task AClockedEntryIsListedWithItsTimesAndItsDetailsShowTheTypePositionAndOffSiteMark()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            await PickAsync(run, clock, "Project", "Cedar St Kitchen");
            await TapButtonAsync(run, "clockInAction");
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            await TapButtonAsync(run, "clockOutAction");
            // Late in a full run the app's loads and refreshes take longer.
            await UntilAsync(() => clock.ShowClockInView && !clock.IsBusy, 40);

            // Tab 1 of the landing page holds the entries view. Its model is taken before the tab
            // is tapped so the wait can watch it load.
            var landing = (TimeClockLandingPageViewModel)(await run.WaitForPageAsync<TimeClockLandingPage>()).Model;
            var entries = (TimeClockEntriesViewModel)landing.TabsList[1].TemplatedView.Model;
            AppRun.OnMain(() => EntriesTests.TapTab(run.CurrentPage, landing.TabsList[1].TabHeader));
            // Waits for a row that starts today, which is the entry just closed.
            await UntilAsync(() => entries.LoadCompleted && !entries.IsBusy && EntriesTests.Rows(entries).Any(r => r.StartTime?.Date == DateTime.Today), 40);
            var row = EntriesTests.Rows(entries).First(r => r.StartTime?.Date == DateTime.Today);
            // The third label shows start and end in h:mm tt, joined by a spaced dash.
            Assert.Equal(row.StartTime.Value.ToString("h:mm tt") + " - " + row.EndTime.Value.ToString("h:mm tt"), row.ThirdLabelText);

            entries.NavigateToEntryDetails.Execute(row);
            var details = await ModelAsync<TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>(run);
            await UntilAsync(() => details.LoadCompleted && !details.IsBusy);
            Assert.Equal("Regular", details.EntryTypeName);
            Assert.Equal(row.StartTime.Value.ToString("h:mm tt"), details.ClockInDisplay);
            // A clock in and out moments apart totals 0:00.
            Assert.Equal("0:00", details.TotalHoursDisplay);
            Assert.True(details.ShowMap);
            // With a position recorded, the map shows and the entry is marked off site with the
            // alert indicator.
            Assert.True(details.ShowOffSiteTimeEntryBanner);
            Assert.Equal("IndicatorAlert.png", details.ClockInIndicatorImageSource);
        }

        [Fact]
        public async Task WithTheLocationNotSharedClockInSaysSoAndClocksInWithoutAPosition()
        {
            // A null device location means the position is not shared. Clock in still goes ahead.
            Geolocation.DeviceLocation = null;
            using var run = new AppRun();
            var clock = await ClockAsync(run);

            await TapAsync(clock.ClockIn);

            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            Assert.Contains("Your location not shared: Clock in location data not available", Shown);
            // The open entry's ClockInPosition is either absent or a JSON null, and ?. with
            // ToObject turns both into null.
            Assert.Null(Entries(run, 2).Single(e => e["EndTime"] == null)["ClockInPosition"]?.ToObject<object>());
        }

        [Fact]
        public async Task ClockingInWhenAlreadyClockedInElsewhereSaysSoAndShowsTheRunningEntry()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            // An open entry with UserId 2 is added straight to the server store, so the app still
            // shows clock in while the server already has an entry running.
            Store(run).Items("timeEntries").Add(new JObject { ["TimeEntryId"] = 50, ["UserId"] = 2, ["ContractorId"] = 1, ["StartTime"] = DateTime.Now.AddHours(-1), ["EndTime"] = null });

            await TapAsync(clock.ClockIn);

            await UntilAsync(() => Shown.Contains("Already clocked in: You are already clocked in. The time clock now shows your current entry.") && clock.ShowClockOutView && !clock.IsBusy);
            // Only one open entry exists afterwards, so the app adopted the running entry instead
            // of opening another.
            Assert.Single(Entries(run, 2), e => e["EndTime"].Type == JTokenType.Null);
        }

        [Fact]
        public async Task ClockingOutWhenAlreadyClockedOutElsewhereSaysSoAndShowsClockIn()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            await TapAsync(clock.ClockIn);
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            // Closing the open entry in the store behind the app means the app's clock out meets
            // an entry that has already ended.
            Entries(run, 2).Single(e => e["EndTime"] == null)["EndTime"] = DateTime.Now;

            await TapAsync(clock.ClockOut);

            await UntilAsync(() => Shown.Contains("Already clocked out: This entry was already clocked out. The time clock now shows its latest state.") && clock.ShowClockInView && !clock.IsBusy);
        }

        [Fact]
        public async Task WhileTheAppSleepsTheClockStopsItsTimer()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun();
            var clock = await ClockAsync(run);
            await TapAsync(clock.ClockIn);
            await UntilAsync(() => clock.ShowClockOutView && !clock.IsBusy);
            Assert.True(clock.ShouldContinueTimeClockTimer);

            // Pausing and then stopping the activity follows the Android order for going to the
            // background.
            run.Activity.PerformPause();
            run.Activity.PerformStop();

            await UntilAsync(() => !clock.ShouldContinueTimeClockTimer);
        }

        /// <summary>
        /// Opens the picker of that kind from the clock and picks the item.
        /// </summary>
        static async Task PickAsync(AppRun run, NewTimeClockViewModel clock, string kind, string item)
        {
            // The kind string selects which list the picker shows.
            clock.NavigateToSelectablePage.Execute(kind);
            var picker = await ModelAsync<TimeClockSelectableItemsPage, TimeClockSelectableItemsPageViewModel>(run);
            // Items are grouped, so they are flattened before the first one with a matching
            // description is picked.
            picker.GroupedItemSelected.Execute(picker.SelectableTimeClockItems.SelectMany(g => g).First(i => i.Description == item));
            // Waiting for the landing page confirms the picker has closed before the next step.
            await run.WaitForPageAsync<TimeClockLandingPage>();
        }
    }
}
