/*
 * Runs the time clock's entries list, entry details and add/edit screens end to end inside an
 * AppRun seeded by Data, reading each view model off the page the app navigates to. Each test
 * signs in and opens the Entries tab through EntriesAsync, or the add page through AddAsync. It
 * then executes commands, waits with UntilAsync for the view model to settle, and asserts on both
 * the screen state and the rows written to the store. The details page keeps one view model across
 * visits, so a test that opens a second entry waits on a value only that entry can produce before
 * it trusts the shared model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Pages.MainTabs.TimeClock;
using SyreRa.Components.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static SyreRa.Tests.Jobs.TimeClock.TimeClockOpen;

namespace SyreRa.Tests.Jobs.TimeClock
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which matters here because they set
    /// static device state such as Geolocation.DeviceLocation.
    /// </summary>
    [Collection("Jobs")]
    public class EntriesTests
    {
        /// <summary>
        /// Computed once when the type initializes, so the seeded entries and the assertions that
        /// use it agree on the same day.
        /// </summary>
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Adds entries: Dana's travel on Park Residence yesterday, clocked in 9 km from the job site;
        /// Sam's open one on site today; plus the sample's entry of Sam.
        /// </summary>
        static void Data(JObject data)
        {
            // Only latitude varies: 45.52 equals the project position, and 45.60 is 0.08 degrees
            // north, roughly 9 km away.
            JObject Position(double lat) => new JObject { ["Latitude"] = lat, ["Longitude"] = -122.68 };
            // The cast needs the sample data to already hold a timeEntries array; it throws if the
            // token is missing or of another type.
            var entries = (JArray)data["timeEntries"];
            // Entry 20 is closed, 8:00 to 12:00 yesterday (4 hours), with its clock-in off the
            // project position; the details, filter and edit tests all start from it.
            entries.Add(new JObject
            {
                ["TimeEntryId"] = 20, ["UserId"] = 1, ["ContractorId"] = 1, ["ProjectId"] = 10, ["ProjectName"] = "Park Residence", ["CostCodeId"] = 2,
                ["StartTime"] = Yesterday.AddHours(8), ["EndTime"] = Yesterday.AddHours(12), ["EntryDate"] = Yesterday, ["AreHoursCalculated"] = true,
                ["UserFirstName"] = "Dana", ["UserLastName"] = "Reyes", ["ClockInPosition"] = Position(45.60), ["ClockOutPosition"] = Position(45.52),
                ["ProjectPosition"] = Position(45.52), ["JobSiteRadius"] = 200
            });
            // Entry 21 has no EndTime, which makes it the open entry whose details offer
            // clock-out; its clock-in at the project position keeps the off-site banner hidden.
            entries.Add(new JObject
            {
                ["TimeEntryId"] = 21, ["UserId"] = 2, ["ContractorId"] = 1, ["ProjectId"] = 10, ["ProjectName"] = "Park Residence", ["CostCodeName"] = "Framing",
                ["StartTime"] = DateTime.Now.AddHours(-2), ["EntryDate"] = DateTime.Today, ["AreHoursCalculated"] = true,
                ["UserFirstName"] = "Sam", ["UserLastName"] = "Okafor", ["ClockInPosition"] = Position(45.52), ["ProjectPosition"] = Position(45.52), ["JobSiteRadius"] = 200
            });
            // Replaces any sample history with a single change on entry 20, which the details test
            // expects as the only history item.
            data["timeEntryHistory"] = new JArray(new JObject
            {
                ["TimeEntryId"] = 20, ["ChangeDate"] = Yesterday.AddHours(13), ["ChangeMadeByUserDisplayName"] = "Dana Reyes",
                ["ReasonForChange"] = "Forgot to clock out", ["ChangeList"] = new JArray("End time changed")
            });
        }

        [Fact]
        public async Task TheListShowsTheTeamsEntriesByDayAndTheFilterNarrowsThemToMineOnReturn()
        {
            using var run = new AppRun(Data);
            var entries = await EntriesAsync(run, "dana@harborline.example", "build-it");
            // The three rows are entries 20 and 21 plus the sample's own entry.
            Assert.Equal(3, Rows(entries).Length);
            Assert.Contains(Rows(entries), r => r.FirstLabelText == "Sam Okafor - Park Residence" && r.IsSynced);

            // A term that matches nothing empties the list and raises the no-results flag, rather
            // than leaving the old rows.
            entries.SearchEntries.Execute("no such thing");
            await UntilAsync(() => entries.ShowNoResultsScreen);
            entries.SearchBarText = "";
            entries.SearchEntries.Execute("");
            await UntilAsync(() => Rows(entries).Length == 3);

            // The filter page returns to the landing page on selection, and the list must reload
            // with the narrower set when it does.
            entries.NavigateToFilterPage.Execute(null);
            var filter = await ModelAsync<TimeClockEntriesFilterPage, TimeClockEntriesFilterPageViewModel>(run);
            // Picks the employee item whose TypeId is 1; afterwards only entry 20 remains, whose
            // UserId is 1.
            filter.EmployeeSelected.Execute(filter.EmployeesList.SelectMany(g => g).First(e => e.TypeId == 1));
            await run.WaitForPageAsync<TimeClockLandingPage>();

            await UntilAsync(() => Rows(entries).Length == 1);
            Assert.Equal(20, Rows(entries)[0].TimeEntryId);
        }

        [Fact]
        public async Task DetailsShowTheActivityOffSiteBannerAndHistoryAndClockOutEndsTheOpenEntry()
        {
            // The device stands exactly at the project position, so the later clock-out of entry
            // 21 happens on site; it is set before AppRun starts the app.
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun(Data);
            var entries = await EntriesAsync(run, "dana@harborline.example", "build-it");

            // Entry 20 has an off-site clock-in, an end time and one history change, so the
            // details show the alert indicator and banner but no clock-out button.
            entries.NavigateToEntryDetails.Execute(Rows(entries).First(r => r.TimeEntryId == 20));
            var details = await ModelAsync<TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>(run);
            await UntilAsync(() => details.LoadCompleted && !details.IsBusy);
            Assert.Equal("Travel", details.ActivityName);
            Assert.True(details.ShowOffSiteTimeEntryBanner);
            Assert.Equal("IndicatorAlert.png", details.ClockInIndicatorImageSource);
            Assert.Equal("Forgot to clock out", details.ChangeHistoryList.Single().Reason);
            Assert.False(details.IsClockOutButtonVisible);
            // Going back to the landing page means the next visit builds a new details page over
            // the same view model.
            await run.CurrentPage.Navigation.PopAsync();
            await run.WaitForPageAsync<TimeClockLandingPage>();

            entries.NavigateToEntryDetails.Execute(Rows(entries).First(r => r.TimeEntryId == 21));
            // The reused view model may still report LoadCompleted from entry 20, so the wait also
            // requires the clock-out button, which only the open entry 21 turns on.
            await UntilAsync(() => run.CurrentPage is TimeEntryDetailsPage && details.LoadCompleted && !details.IsBusy && details.IsClockOutButtonVisible);
            Assert.False(details.ShowOffSiteTimeEntryBanner);
            details.ClockOut.Execute(null);

            await UntilAsync(() => !details.IsClockOutButtonVisible && !details.IsBusy);
            // Clocking out writes an EndTime to the stored row; the cast to DateTime? yields null
            // if the field is absent.
            Assert.NotNull((DateTime?)Store(run).Find("timeEntries", "TimeEntryId", 21)["EndTime"]);
        }

        [Fact]
        public async Task ClockingOutAnOpenEntryAfterViewingAnotherKeepsItsOwnNote()
        {
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            using var run = new AppRun(data =>
            {
                Data(data);
                // Gives entry 21 its own note, so a note carried over from the previous visit
                // would show up on entry 22.
                data["timeEntries"].Single(e => (int)e["TimeEntryId"] == 21)["Note"] = "North wall framed";
                // DeepClone copies the existing user, so changing the copy's id, email and names
                // leaves users[1] untouched.
                var kai = (JObject)data["users"][1].DeepClone();
                kai["UserOId"] = 5; kai["Email"] = "kai@harborline.example"; kai["FirstName"] = "Kai"; kai["LastName"] = "Moana"; kai["AvatarText"] = "KM";
                ((JArray)data["users"]).Add(kai);
                ((JArray)data["timeEntries"]).Add(new JObject
                {
                    ["TimeEntryId"] = 22, ["UserId"] = 5, ["ContractorId"] = 1, ["ProjectId"] = 10, ["ProjectName"] = "Park Residence", ["StartTime"] = DateTime.Now.AddHours(-1),
                    ["EntryDate"] = DateTime.Today, ["AreHoursCalculated"] = true, ["UserFirstName"] = "Kai", ["UserLastName"] = "Moana", ["Note"] = "Hall tiled"
                });
            });
            var entries = await EntriesAsync(run, "dana@harborline.example", "build-it");

            entries.NavigateToEntryDetails.Execute(Rows(entries).First(r => r.TimeEntryId == 21));
            var details = await ModelAsync<TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>(run);
            await UntilAsync(() => details.LoadCompleted && !details.IsBusy && details.IsClockOutButtonVisible);
            Assert.Equal("North wall framed", details.Note);
            await run.CurrentPage.Navigation.PopAsync();
            await run.WaitForPageAsync<TimeClockLandingPage>();

            entries.NavigateToEntryDetails.Execute(Rows(entries).First(r => r.TimeEntryId == 22));
            // The employee name check tells entry 22's load apart from entry 21's values still
            // sitting in the shared view model.
            await UntilAsync(() => run.CurrentPage is TimeEntryDetailsPage && details.LoadCompleted && !details.IsBusy && details.EmployeeName.StartsWith("Kai"));
            Assert.Equal("Hall tiled", details.Note);
            details.ClockOut.Execute(null);

            await UntilAsync(() => !details.IsClockOutButtonVisible && !details.IsBusy);
            var stored = Store(run).Find("timeEntries", "TimeEntryId", 22);
            Assert.NotNull((DateTime?)stored["EndTime"]);
            // The stored note must be entry 22's own, not the one shown on the previous visit.
            Assert.Equal("Hall tiled", (string)stored["Note"]);
        }

        [Fact]
        public async Task EditingTheClockOutWithAReasonSavesItAndTheDetailsShowIt()
        {
            using var run = new AppRun(Data);
            var entries = await EntriesAsync(run, "dana@harborline.example", "build-it");
            entries.NavigateToEntryDetails.Execute(Rows(entries).First(r => r.TimeEntryId == 20));
            var details = await ModelAsync<TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>(run);
            // Waits for CanEditTimeEntry so that the edit command is allowed when it is tapped.
            await UntilAsync(() => details.LoadCompleted && !details.IsBusy && details.CanEditTimeEntry);
            // Captured so the later wait can tell when the details have reloaded with the edited
            // hours.
            var before = details.TotalHoursDisplay;

            await TapAsync(details.NavigateToEditEntry);
            var edit = await ModelAsync<AddEditTimeEntryPage, AddEditTimeEntryPageViewModel>(run);
            await UntilAsync(() => edit.LoadCompleted && !edit.IsBusy);
            // A clock-out before the clock-in is refused and flagged.
            edit.ClockOutValueSelected.Execute(TimeSpan.FromHours(7));
            Assert.True(edit.IsTotalHoursNegative);
            Assert.Null(edit.ClockOutDisplay);
            // 13:00 minus the 8:00 clock-in gives 5 hours, replacing the rejected 7:00.
            edit.ClockOutValueSelected.Execute(TimeSpan.FromHours(13));
            edit.ReasonForChange = "Stayed to finish the wall";
            await TapAsync(edit.UpdateTimeClockEntry);

            // Saving returns to the details page, and the total changes from the original 4 hours
            // once the details reload.
            await UntilAsync(() => run.CurrentPage is TimeEntryDetailsPage && !details.IsBusy && details.TotalHoursDisplay != before);
            Assert.Equal("5:00", details.TotalHoursDisplay);
            var stored = Store(run).Find("timeEntries", "TimeEntryId", 20);
            Assert.Equal(13, ((DateTime)stored["EndTime"]).Hour);
            // LoggedTime is stored in milliseconds: 5 × 3,600,000 = 18,000,000.
            Assert.Equal(5 * 3600000, (int)stored["LoggedTime"]);
            Assert.Contains(Store(run).Items("timeEntryHistory"), h => (string)h["ReasonForChange"] == "Stayed to finish the wall");
        }

        [Fact]
        public async Task AddingAnEntryOfTwoHoursSavesItAndShowsItsDetails()
        {
            using var run = new AppRun(Data);
            var edit = await AddAsync(run);

            // Both pickers must be used before saving, or validation refuses the entry (see the
            // next test).
            await PickAsync(run, edit, "Activity", "Travel");
            await PickAsync(run, edit, "EntryType", "Regular");
            edit.EntryDate = Yesterday;
            // Two hours is stored as 2 × 3,600,000 = 7,200,000 milliseconds in LoggedTime.
            edit.TotalHoursValueSelected.Execute(TimeSpan.FromHours(2));
            edit.UpdateTimeClockEntry.Execute(null);

            // A successful save navigates to the details page of the new entry.
            var details = await ModelAsync<TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>(run);
            // The new entry is the only stored row flagged IsManualEntry, which tells it apart
            // from the seeded ones.
            var saved = Entries(run, 2).Single(e => (bool?)e["IsManualEntry"] == true);
            Assert.Equal(2 * 3600000, (int)saved["LoggedTime"]);
        }

        [Fact]
        public async Task AddingWithoutDateHoursOrTypesSaysWhatIsMissingAndSavesNothing()
        {
            using var run = new AppRun(Data);
            var edit = await AddAsync(run);
            int before = Entries(run, 2).Length;

            // Clears Shown before saving so that Single sees only this attempt's message, and
            // waits for IsBusy to drop both before and after the save.
            async Task SaysAsync(string message)
            {
                await UntilAsync(() => !edit.IsBusy);
                Shown.Clear();
                edit.UpdateTimeClockEntry.Execute(null);
                await UntilAsync(() => Shown.Count > 0 && !edit.IsBusy);
                Assert.Equal("Oops: " + message, Shown.Single());
            }

            // On a fresh page only the hours are missing, so the page must start with a date
            // already filled in.
            await SaysAsync("Please enter the hours worked.\n");
            edit.EntryDate = DateTime.Today.AddDays(2);
            // Date and hours errors join in that order, each ending in a newline, into one
            // message.
            await SaysAsync("The date of the entry can't be in the future.\nPlease enter the hours worked.\n");
            edit.EntryDate = null;
            edit.TotalHoursValueSelected.Execute(TimeSpan.FromHours(2));
            // With hours set and the date cleared, only the date line remains.
            await SaysAsync("Please pick the date of the entry.\n");
            edit.EntryDate = Yesterday;
            // Once date and hours pass, the type checks follow; with both types missing they give
            // one combined message with no trailing newline.
            await SaysAsync("Invalid Time Entry and Activity Type. Please select a valid Time Entry and Activity Type.");
            await PickAsync(run, edit, "Activity", "Travel");
            // With an activity picked, only the entry type is still reported.
            await SaysAsync("Invalid Time Entry Type. Please select a valid Time Entry Type.");
            // None of the refused saves added a row to the store.
            Assert.Equal(before, Entries(run, 2).Length);
        }

        /// <summary>
        /// Opens the picker of that kind from the entry page and picks the item.
        /// </summary>
        static async Task PickAsync(AppRun run, AddEditTimeEntryPageViewModel edit, string kind, string item)
        {
            // The kind string selects which list the picker page shows.
            edit.NavigateToSelectablePage.Execute(kind);
            var picker = await ModelAsync<TimeClockSelectableItemsPage, TimeClockSelectableItemsPageViewModel>(run);
            // First throws if no item carries that Description, so a misspelled item fails the
            // test here.
            picker.GroupedItemSelected.Execute(picker.SelectableTimeClockItems.SelectMany(g => g).First(i => i.Description == item));
            // Selecting an item returns to the entry page; waiting for it keeps later commands
            // from running against the picker.
            await run.WaitForPageAsync<AddEditTimeEntryPage>();
        }

        /// <summary>
        /// Taps the tab header with the text.
        /// </summary>
        internal static void TapTab(Element root, string text)
        {
            // Walks the logical tree depth first and fires the first gesture recognizer of every
            // header whose text matches; the cast throws if that recognizer isn't a tap. The
            // children of a matched header are not searched.
            if (root is TabHeader header && header.HeaderText == text)
                ((TapGestureRecognizer)header.GestureRecognizers[0]).SendTapped(header);
            else
                foreach (Element child in ((IElementController)root).LogicalChildren.ToArray()) TapTab(child, text);
        }

        /// <summary>
        /// Flattens the per-day groups into one array in display order, which is the order the
        /// tests index into.
        /// </summary>
        internal static TimeEntryDisplayModel[] Rows(TimeClockEntriesViewModel entries) => entries.EntriesDisplayList.SelectMany(g => g).ToArray();

        /// <summary>
        /// Opens the time clock and its entries tab, and waits for the entries.
        /// </summary>
        static async Task<TimeClockEntriesViewModel> EntriesAsync(AppRun run, string email, string password)
        {
            await ClockAsync(run, email, password);
            var landing = (TimeClockLandingPageViewModel)(await run.WaitForPageAsync<TimeClockLandingPage>()).Model;
            var entries = (TimeClockEntriesViewModel)landing.TabsList[1].TemplatedView.Model;
            // Checks the tab order, so index 1 above is really the Entries tab.
            Assert.Equal(new[] { "Clock", "Entries" }, landing.TabsList.Select(t => t.TabHeader));
            // The list loads only after its tab is tapped.
            TapTab(run.CurrentPage, "Entries");
            // Requires at least one day group, so with no entries at all this wait never ends.
            await UntilAsync(() => entries.LoadCompleted && !entries.IsBusy && entries.EntriesDisplayList.Count > 0);
            return entries;
        }

        /// <summary>
        /// Signs Sam in and taps add on the time clock.
        /// </summary>
        static async Task<AddEditTimeEntryPageViewModel> AddAsync(AppRun run)
        {
            // Places the device at the project position before signing in, so the added entries
            // are made on site.
            Geolocation.DeviceLocation = new Location(45.52, -122.68);
            await ClockAsync(run);
            var landing = (TimeClockLandingPageViewModel)(await run.WaitForPageAsync<TimeClockLandingPage>()).Model;
            // Taps add on the landing page, which navigates to the add/edit page whose loaded view
            // model is returned.
            landing.AddNewTimeEntry.Execute(null);
            var edit = await ModelAsync<AddEditTimeEntryPage, AddEditTimeEntryPageViewModel>(run);
            await UntilAsync(() => edit.LoadCompleted && !edit.IsBusy);
            return edit;
        }
    }
}
