using System.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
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
            Assert.Equal(new[] { "2 Electrical rough-in", "3 Drywall" }, list.ScheduleTasksDisplayList.SelectMany(g => g).Select(t => t.FirstLabelText));
            Assert.True(list.CanAddScheduleTask);

            list.NavigateToScheduleCalendar.Execute(null);
            var calendar = await run.ModelAsync<ScheduleCalendarPage, ScheduleCalendarPageViewModel>();
            Assert.Equal("Park Residence", calendar.PageSubTitle);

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
            await ScheduleOpen.Until(() => list.ToolbarItems.Any(t => t.AutomationId == "CalendarViewToolbarItem") && ((NewScheduleTasksPageViewModel)list.Model).IsCalendarIconVisible);
            AppRun.OnMain(() => ((IMenuItemController)list.ToolbarItems.Single(t => t.AutomationId == "CalendarViewToolbarItem")).Activate());
            await run.WaitForPageAsync<ScheduleCalendarPage>();
        }

        [Fact]
        public async Task WithoutTheUpdatePermissionNoTaskCanBeAdded()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            await run.ScheduleAsync(10, "sam@harborline.example", "field-day");
            var list = await ListAsync(run);
            Assert.NotEmpty(list.ScheduleTasksDisplayList);
            Assert.False(list.CanAddScheduleTask);
        }
    }
}
