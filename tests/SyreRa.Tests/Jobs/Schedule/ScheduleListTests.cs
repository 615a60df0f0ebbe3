/*
 * Checks project 10's schedule list: which tasks it shows, how a finished task looks, who may add
 * tasks, and how the calendar and list views switch and persist. Logins differ per test, so the
 * same seeded schedule is seen by the contractor, by a client and by a user without the update
 * permission. ListAsync absorbs whichever view opens first, because the schedule reopens on the
 * view chosen last.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Tasks;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Tasks;
using SyreRa.UI.Pages.Shared;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Schedule
{
    [Collection("Jobs")]
    public class ScheduleListTests
    {
        /// <summary>
        /// The list view, switched to from the calendar when that was the view kept last.
        /// </summary>
        static async Task<NewScheduleTasksPageViewModel> ListAsync(AppRun run)
        {
            // Either page can open first, depending on the view kept from earlier.
            await ScheduleOpen.Until(() => run.CurrentPage is NewScheduleTasksPage or ScheduleCalendarPage);
            if (run.CurrentPage is ScheduleCalendarPage)
                (await run.ModelAsync<ScheduleCalendarPage, ScheduleCalendarPageViewModel>()).NavigateToScheduleList.Execute(null);
            return await run.ModelAsync<NewScheduleTasksPage, NewScheduleTasksPageViewModel>();
        }

        [Fact]
        public async Task TheListShowsTheTasksAndTheCalendarChosenIsKeptAsTheView()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            await run.ScheduleAsync(10);
            var list = await ListAsync(run);
            // The default filter hides the finished Foundation task, so only tasks 2 and 3 are
            // listed.
            Assert.Equal(new[] { "2 Electrical rough-in", "3 Drywall" }, list.ScheduleTasksDisplayList.SelectMany(g => g).Select(t => t.FirstLabelText));
            Assert.True(list.CanAddScheduleTask);

            // With all dates shown, the finished task's row is struck through.
            list.NavigateToFilterPage.Execute(null);
            await run.WaitForPageAsync<DefaultFilterPage>();
            var filters = (ListView)run.Find("filterItemsDisplayList");
            // Filter rows are tapped by index, so the All filter's position is looked up in the
            // model's status types.
            AppRun.OnMain(() => filters.NotifyRowTapped(list.ScheduleStatusTypes.FindIndex(f => f.TypeId == (int)TaskItemDueDateFilterType.All)));
            await ScheduleOpen.Until(() => list.ScheduleTasksDisplayList.SelectMany(g => g).Any(t => t.FirstLabelText == "1 Foundation"));
            await run.WaitForPageAsync<NewScheduleTasksPage>();
            var tasks = (CollectionView)run.Find("scheduleTasksList");
            // The test builds the row that the template selector picks for Foundation and reads
            // its label decoration, which avoids scrolling the CollectionView.
            var done = (Grid)((DataTemplateSelector)tasks.ItemTemplate).SelectTemplate(list.ScheduleTasksDisplayList.SelectMany(g => g).Single(t => t.FirstLabelText == "1 Foundation"), tasks).CreateContent();
            Assert.Equal(TextDecorations.Strikethrough, done.Children.OfType<DefaultThreeRowDisplay>().Single().FirstLabelTextDecorations);

            list.NavigateToScheduleCalendar.Execute(null);
            var calendar = await run.ModelAsync<ScheduleCalendarPage, ScheduleCalendarPageViewModel>();
            Assert.Equal("Park Residence", calendar.PageSubTitle);

            // After the relaunch, the schedule opens straight on the calendar because it was the
            // view chosen last.
            run.Relaunch();
            await run.OpenScheduleAsync(10);
            await run.ModelAsync<ScheduleCalendarPage, ScheduleCalendarPageViewModel>();
        }
    
        [Fact]
        public async Task TheContractorSwitchesBetweenCalendarAndListBothWays()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            await run.ScheduleAsync(10);
            var calendar = await run.WaitForPageAsync<ScheduleCalendarPage>();
            AppRun.OnMain(() => ((IMenuItemController)calendar.ToolbarItems.Single(t => t.AutomationId == "TaskListToolbarItem")).Activate());

            var list = await run.WaitForPageAsync<NewScheduleTasksPage>();
            // The list's calendar toolbar item must exist and its model must show the icon before
            // the item is activated.
            await ScheduleOpen.Until(() => list.ToolbarItems.Any(t => t.AutomationId == "CalendarViewToolbarItem") && ((NewScheduleTasksPageViewModel)list.Model).IsCalendarIconVisible);
            AppRun.OnMain(() => ((IMenuItemController)list.ToolbarItems.Single(t => t.AutomationId == "CalendarViewToolbarItem")).Activate());
            await run.WaitForPageAsync<ScheduleCalendarPage>();
        }

        [Fact]
        public async Task TheClientOpensAnOpenAndACompletedTaskFromTheList()
        {
            // Index 1 (id 101) is set to 100 percent complete, so the client sees one open task
            // and one completed task.
            using var run = new AppRun(data => { ScheduleTaskTests.Dated(data); data["scheduleTasks"][1]["PercentComplete"] = 100; });
            await run.ScheduleAsync(10, "lee.client@mail.example", "our-house");
            var list = await ListAsync(run);
            list.NavigateToFilterPage.Execute(null);
            var filters = (await run.WaitForPageAsync<DefaultFilterPage>()).Descendants().OfType<ListView>().First();
            // The client's filter choices are read from the page's binding context, and "All
            // tasks" is found there by its description.
            AppRun.OnMain(() => filters.NotifyRowTapped(((DefaultFilterPageDisplayModel)filters.BindingContext).SelectableItems.FindIndex(i => i.Description == "All tasks")));
            foreach (var (task, id) in new[] { ("3 Drywall", 102), ("2 Electrical rough-in", 101) })
            {
                // Each pass waits for all three rows again, since returning from the details
                // reloads the list.
                await ScheduleOpen.Until(() => list.ScheduleTasksDisplayList.SelectMany(g => g).Count() == 3);
                var page = await run.WaitForPageAsync<NewScheduleTasksPage>();
                Rows.Tap(Rows.Of(page.Descendants().OfType<CollectionView>().First()).First(r => r.Descendants().OfType<DefaultThreeRowDisplay>().First().FirstLabelText == task));
                var details = await run.ModelAsync<TaskDetailsPage, TaskDetailsPageViewModel>();
                // A client tap opens a web detail page, whose URL carries the encoded detail path
                // with the task id and project 10.
                Assert.Contains(System.Net.WebUtility.UrlEncode($"SchDetail.aspx?id={id}&projectOID=10"), details.TaskDetailsPageUrl);
                // The back press returns to the list for the next task in the loop.
                AppRun.OnMain(run.Activity.OnBackPressed);
            }
        }

        [Fact]
        public async Task WithoutTheUpdatePermissionNoTaskCanBeAdded()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            // This login lacks the update permission, so tasks still list but adding is turned
            // off.
            await run.ScheduleAsync(10, "sam@harborline.example", "field-day");
            var list = await ListAsync(run);
            Assert.NotEmpty(list.ScheduleTasksDisplayList);
            Assert.False(list.CanAddScheduleTask);
        }
    }
}
