/*
 * Checks the Tasks tab. The Dated callback moves seeded items relative to today, so each run sees
 * the same mix of upcoming, overdue and done items. OpenTasksAsync signs in or reuses the stored
 * user, switches to the Tasks tab and waits for loading to finish. The first test checks the rows'
 * order, icons, date text and percent done, and that tapping each kind opens its own details page.
 * The second test saves filters, relaunches and finds them still applied.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Tests.Jobs.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Tasks;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Tasks;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Tasks
{
    [Collection("Jobs")]
    public class TasksTests
    {
        /// <summary>
        /// Dana's drywall task (40% done), gutter warranty issue, tile to-do and site walk with a contact fall in the next days, Sam's window to-do is overdue; the cabinets to-do is done.
        /// </summary>
        static void Dated(JObject data)
        {
            // Schedule task 102 starts in two days, finishes in five and is 40 percent done, and
            // the row's chevron text reports that percentage.
            var drywall = (JObject)data["scheduleTasks"].First(t => (int)t["TaskOID"] == 102);
            drywall["StartDate"] = DateTime.Today.AddDays(2);
            drywall["FinishDate"] = DateTime.Today.AddDays(5);
            drywall["PercentComplete"] = 40;
            ((JArray)data["todos"]).Add(JObject.FromObject(new { ToDoItemId = 4, ProjectId = 10, Name = "Fix gutter leak", ToDoItemType = "Warranty", Status = "Open",
                DueDate = DateTime.Today.AddDays(1), CreatedDate = DateTime.Today.AddDays(-6), AssigneeIds = new[] { 1 } }));
            // The first contact activity moves to two days ahead at 14:00, which the row shows as
            // an "At" time.
            data["contactActivities"][0]["ActivityDateTime"] = DateTime.Today.AddDays(2).AddHours(14);
            data["scheduleTasks"].First(t => (int)t["TaskOID"] == 101)["FinishDate"] = DateTime.Today.AddDays(4);
            data["todos"].First(t => (int)t["ToDoItemId"] == 2)["DueDate"] = DateTime.Today.AddDays(3);
            // To-do 1 becomes due yesterday, which makes it the overdue item the filter test
            // finds.
            data["todos"].First(t => (int)t["ToDoItemId"] == 1)["DueDate"] = DateTime.Today.AddDays(-1);
        }

        static async Task<TasksPageViewModel> OpenTasksAsync(AppRun run, bool signIn = true)
        {
            // With signIn false, the stored user lands on the tabs after a relaunch, so the helper
            // only waits for that page.
            var tabs = signIn ? (MainTabPage)await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it") : await run.WaitForPageAsync<MainTabPage>();
            // The Tasks tab is a NavigationPage whose root is TasksPage. The tabs may not be added
            // yet, so the helper polls before selecting it.
            await ScheduleOpen.Until(() => tabs.Children.Any(p => p is NavigationPage { RootPage: TasksPage }));
            tabs.CurrentPage = tabs.Children.First(p => p is NavigationPage { RootPage: TasksPage });
            var tasks = await run.ModelAsync<TasksPage, TasksPageViewModel>();
            // Both flags are checked so the list is read only after a load has completed and while
            // no refresh is running.
            await ScheduleOpen.Until(() => tasks.LoadCompleted && !tasks.IsBusy);
            return tasks;
        }

        /// <summary>
        /// A day as the rows write it for the contractor's date format (Format1), with its year outside this year or when asked.
        /// </summary>
        static string Day(int days, bool year = false)
        {
            DateTime day = DateTime.Today.AddDays(days);
            // The year is appended when the day falls in another year or when year is true. A day
            // two days after 30 December therefore carries the next year, while a day in this year
            // with year false shows only weekday, month and day.
            return day.ToString(!year && day.Year == DateTime.Now.Year ? "ddd, MMM dd" : "ddd, MMM dd yyyy", CultureInfo.InvariantCulture);
        }

        [Fact]
        public async Task MyTasksShowTheDueItemsAndAScheduleItemOpensItsDetails()
        {
            using var run = new AppRun(Dated);
            var tasks = await OpenTasksAsync(run);
            // Only these four items are listed, in this order. The done and overdue to-dos from
            // Dated are not in the default view.
            Assert.Equal(new[] { "Fix gutter leak", "Site walk for ADU", "Confirm tile delivery", "Drywall" }, tasks.TasksDisplayList.Select(t => t.FirstLabelText));

            // Each kind of work item, as the back-end sends it, shows its icon and its date; a schedule task also its percent done.
            var list = (await run.WaitForPageAsync<TasksPage>()).FindByName<ListView>("TasksListView");
            // When the drywall range crosses a year end both ends carry the year, so the range
            // reads consistently.
            bool years = DateTime.Today.AddDays(2).Year != DateTime.Today.AddDays(5).Year;
            // Rows are read from the rendered ListView cells and found by their first label, so
            // the checks cover what is drawn and not only the view model list.
            DefaultThreeRowDisplay Row(string name) => Rows.Of(list).Cast<DefaultThreeRowDisplay>().Single(r => r.FirstLabelText == name);
            Assert.Equal(new[]
            {
                $"icon-warranty.svg|{Day(1)}|", $"icon-contacts.svg|{Day(2)} At 2:00PM|", $"icon-to-dos.svg|{Day(3)}|", $"icon-schedule.svg|{Day(2, years)} To {Day(5, years)}|40%"
            }, new[] { "Fix gutter leak", "Site walk for ADU", "Confirm tile delivery", "Drywall" }.Select(Row)
                .Select(r => $"{r.PrimaryImageSource?.Replace("resource://SyreRa.UI.Resources.", string.Empty)}|{r.ThirdLabelText}|{r.ChevronText}"));

            Rows.Tap(Row("Fix gutter leak"));
            var issue = await run.ModelAsync<TaskDetailsPage, TaskDetailsPageViewModel>();
            // Warranty and activity rows open a web details page whose URL carries the page path
            // encoded, so Contains compares against the encoded form.
            Assert.Contains(System.Net.WebUtility.UrlEncode("shared/addwarranty.aspx?id=4&projectOID=10"), issue.TaskDetailsPageUrl);
            // Popping and then waiting for TasksPage puts the list back on top before the next row
            // is tapped.
            await run.CurrentPage.Navigation.PopAsync();
            await run.WaitForPageAsync<TasksPage>();

            Rows.Tap(Row("Site walk for ADU"));
            var activity = await run.ModelAsync<TaskDetailsPage, TaskDetailsPageViewModel>();
            Assert.Contains(System.Net.WebUtility.UrlEncode("contractor/contactactivity.aspx?contactid=1&activityid=1"), activity.TaskDetailsPageUrl);
            await run.CurrentPage.Navigation.PopAsync();
            await run.WaitForPageAsync<TasksPage>();

            Rows.Tap(Row("Drywall"));
            var details = await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
            // Schedule task rows open a native details page instead, and its content shows only
            // once the details have loaded.
            await ScheduleOpen.Until(() => details.IsScheduleTaskDetailsVisible);
            Assert.Equal("3 Drywall", details.TaskName);
        }
    
        [Fact]
        public async Task TheChosenFiltersAreKeptAndAToDoOpensItsWebPage()
        {
            using var run = new AppRun(Dated);
            var tasks = await OpenTasksAsync(run);
            tasks.NavigateToTasksFilterPage.Execute(null);
            var filter = await run.ModelAsync<TasksFilterPage, TasksFilterPageViewModel>();
            // The filter page fills two groups in the background, and both must be present before
            // items are looked up across them.
            await ScheduleOpen.Until(() => filter.TaskItemsFilterDisplayList.Count == 2);
            // Each choice is saved as it is tapped. Choosing Overdue and the All or None entry
            // leaves only the overdue to-do listed after the relaunch.
            filter.PersistTaskFilter.Execute(filter.TaskItemsFilterDisplayList.SelectMany(g => g).First(i => i.Description == "Overdue"));
            filter.PersistTaskFilter.Execute(filter.TaskItemsFilterDisplayList.SelectMany(g => g).First(i => i.Description == "All or None"));

            // Relaunching shows the filters were stored rather than held only in memory.
            run.Relaunch();
            tasks = await OpenTasksAsync(run, signIn: false);
            Assert.Equal(new[] { "Order window trim" }, tasks.TasksDisplayList.Select(t => t.FirstLabelText));

            // A to-do opens the web to-do page, with its id and project in the encoded URL.
            tasks.NavigateToTaskDetails.Execute(tasks.TasksDisplayList[0]);
            var details = await run.ModelAsync<TaskDetailsPage, TaskDetailsPageViewModel>();
            Assert.Contains(System.Net.WebUtility.UrlEncode("contractor/addtodo.aspx?id=1&projectOID=10"), details.TaskDetailsPageUrl);
        }
    }
}
