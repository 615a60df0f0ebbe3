using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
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
        /// Dana's drywall task and tile to-do fall in the next days, Sam's window to-do is overdue; the cabinets to-do is done.
        /// </summary>
        static void Dated(JObject data)
        {
            var drywall = (JObject)data["scheduleTasks"].First(t => (int)t["TaskOID"] == 102);
            drywall["StartDate"] = DateTime.Today.AddDays(2);
            drywall["FinishDate"] = DateTime.Today.AddDays(5);
            data["scheduleTasks"].First(t => (int)t["TaskOID"] == 101)["FinishDate"] = DateTime.Today.AddDays(4);
            data["todos"].First(t => (int)t["ToDoItemId"] == 2)["DueDate"] = DateTime.Today.AddDays(3);
            data["todos"].First(t => (int)t["ToDoItemId"] == 1)["DueDate"] = DateTime.Today.AddDays(-1);
        }

        static async Task<TasksPageViewModel> OpenTasksAsync(AppRun run, bool signIn = true)
        {
            var tabs = signIn ? (MainTabPage)await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it") : await run.WaitForPageAsync<MainTabPage>();
            await ScheduleOpen.Until(() => tabs.Children.Any(p => p is NavigationPage { RootPage: TasksPage }));
            tabs.CurrentPage = tabs.Children.First(p => p is NavigationPage { RootPage: TasksPage });
            var tasks = await run.ModelAsync<TasksPage, TasksPageViewModel>();
            await ScheduleOpen.Until(() => tasks.LoadCompleted && !tasks.IsBusy);
            return tasks;
        }

        [Fact]
        public async Task MyTasksShowTheDueItemsAndAScheduleItemOpensItsDetails()
        {
            using var run = new AppRun(Dated);
            var tasks = await OpenTasksAsync(run);
            Assert.Equal(new[] { "Confirm tile delivery", "Drywall" }, tasks.TasksDisplayList.Select(t => t.FirstLabelText));

            tasks.NavigateToTaskDetails.Execute(tasks.TasksDisplayList.First(t => t.FirstLabelText == "Drywall"));
            var details = await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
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
            await ScheduleOpen.Until(() => filter.TaskItemsFilterDisplayList.Count == 2);
            filter.PersistTaskFilter.Execute(filter.TaskItemsFilterDisplayList.SelectMany(g => g).First(i => i.Description == "Overdue"));
            filter.PersistTaskFilter.Execute(filter.TaskItemsFilterDisplayList.SelectMany(g => g).First(i => i.Description == "All or None"));

            run.Relaunch();
            tasks = await OpenTasksAsync(run, signIn: false);
            Assert.Equal(new[] { "Order window trim" }, tasks.TasksDisplayList.Select(t => t.FirstLabelText));

            tasks.NavigateToTaskDetails.Execute(tasks.TasksDisplayList[0]);
            var details = await run.ModelAsync<TaskDetailsPage, TaskDetailsPageViewModel>();
            Assert.Contains(System.Net.WebUtility.UrlEncode("contractor/addtodo.aspx?id=1&projectOID=10"), details.TaskDetailsPageUrl);
        }
    }
}
