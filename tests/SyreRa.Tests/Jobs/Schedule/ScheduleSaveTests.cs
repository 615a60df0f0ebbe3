/*
 * Drives edits, assignee changes, moves and new tasks from the schedule list to their saved state.
 * Each test then checks that the editor closed onto the details and that the details and the list
 * show the change. ListAsync and DetailsAsync take project 10's schedule from the calendar to a
 * task. SaveAsync saves and waits for the details, and BackToListAsync returns to the list and
 * polls it. Task ids 100, 101 and 102 are Foundation, Electrical rough-in and Drywall, numbered 1
 * to 3.
 */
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
    /// <summary>
    /// Saves made from the project's schedule: the editor closes and the list and the task's
    /// details show what was saved.
    /// </summary>
    [Collection("Jobs")]
    public class ScheduleSaveTests
    {
        /// <summary>
        /// Opens the schedule and switches from the calendar to the list.
        /// </summary>
        static async Task<NewScheduleTasksPageViewModel> ListAsync(AppRun run)
        {
            // Here the schedule opens on the calendar, so the list is reached through the
            // calendar's toolbar item.
            await run.ScheduleAsync(10);
            var calendar = await run.WaitForPageAsync<ScheduleCalendarPage>();
            AppRun.OnMain(() => ((IMenuItemController)calendar.ToolbarItems.Single(t => t.AutomationId == "TaskListToolbarItem")).Activate());
            var list = await run.ModelAsync<NewScheduleTasksPage, NewScheduleTasksPageViewModel>();
            // The helper returns only once the list has rows, so callers can open tasks by id
            // straight away.
            await ScheduleOpen.Until(() => list.ScheduleTasksDisplayList.Any());
            return list;
        }

        /// <summary>
        /// Opens the task's details from the schedule list.
        /// </summary>
        static async Task<(NewScheduleTasksPageViewModel, NewScheduleTaskDetailsPageViewModel)> DetailsAsync(AppRun run, int taskId)
        {
            var list = await ListAsync(run);
            // The details are opened by task id through the list's command.
            list.NavigateToScheduleTaskDetails.Execute(taskId);
            var details = await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
            // Both conditions are required so that later reads of the details see the loaded task.
            await ScheduleOpen.Until(() => details.IsScheduleTaskDetailsVisible && !details.IsBusy);
            return (list, details);
        }

        /// <summary>
        /// Flattens the grouped list into row titles, each the sequence number followed by the
        /// name, such as "3 Drywall".
        /// </summary>
        static string[] Listed(NewScheduleTasksPageViewModel list) => list.ScheduleTasksDisplayList.SelectMany(g => g).Select(t => t.FirstLabelText).ToArray();

        /// <summary>
        /// Saves, then waits for the editor to close onto the details.
        /// </summary>
        static async Task SaveAsync(AppRun run, AddEditScheduleTaskPageViewModel edit)
        {
            edit.SaveScheduleTask.Execute(null);
            await ScheduleOpen.Until(() => run.CurrentPage is NewScheduleTaskDetailsPage);
            // Reaching the details is not enough: a shown save-error dialog also fails the test.
            Assert.DoesNotContain(((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Shown, s => s.Contains("Error saving schedule"));
        }

        /// <summary>
        /// Leaves the details with their back button and waits for the list to show the change.
        /// </summary>
        static async Task BackToListAsync(AppRun run, NewScheduleTasksPageViewModel list, System.Func<bool> changed)
        {
            run.Tap("backAction");
            await run.WaitForPageAsync<NewScheduleTasksPage>();
            // The list refreshes after the return, so the helper waits for loading to end and for
            // the caller's change to appear.
            await ScheduleOpen.Until(() => !list.IsBusy && changed());
        }

        [Fact]
        public async Task AnEditClosesTheEditorAndTheListAndDetailsShowIt()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var (list, details) = await DetailsAsync(run, 102);
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            // The title keeps its sequence prefix, so the renamed task reads "3 Drywall and tape".
            edit.TaskName = "Drywall and tape";

            await SaveAsync(run, edit);

            await ScheduleOpen.Until(() => details.TaskName == "3 Drywall and tape");
            await BackToListAsync(run, list, () => Listed(list).Contains("3 Drywall and tape"));
        }

        [Fact]
        public async Task TheFirstTaskRenamedStaysFirst()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var (_, details) = await DetailsAsync(run, 100);
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            edit.TaskName = "Foundation and footings";

            await SaveAsync(run, edit);

            await ScheduleOpen.Until(() => details.TaskName == "1 Foundation and footings");
            // Renaming the first task leaves its stored SequenceNumber at 1.
            Assert.Equal(1, (int)ScheduleTaskTests.Stored(run, 100)["SequenceNumber"]);
        }

        [Fact]
        public async Task NewAssigneesCloseTheEditorAndTheDetailsShowThem()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var (_, details) = await DetailsAsync(run, 102);
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            edit.NavigateToEditAssignees.Execute(null);
            var assignees = await run.ModelAsync<EditScheduleTaskAssigneesPage, EditScheduleTaskAssigneesPageViewModel>();
            await ScheduleOpen.Until(() => assignees.AssignableUserList.SelectMany(g => g).Any(u => u.Description == "Ace Electric"));
            assignees.AssigneeSelected.Execute(assignees.AssignableUserList.SelectMany(g => g).First(u => u.Description == "Ace Electric"));
            assignees.PopoutToEditSchedule.Execute(null);
            // The save waits until the editor is back and shows the added assignee.
            await ScheduleOpen.Until(() => run.CurrentPage is AddEditScheduleTaskPage && edit.AssignedUsers.Any(u => u.Description == "Ace Electric"));

            await SaveAsync(run, edit);

            await ScheduleOpen.Until(() => details.ScheduleTaskAssigneeDisplayList.Any(a => a.PrimaryText == "Ace Electric"));
            // The chosen contractor is stored as assignee id 4.
            Assert.Contains(ScheduleTaskTests.Stored(run, 102)["TaskAssignmentList"], a => (int)a["AssigneeOId"] == 4);
        }

        [Fact]
        public async Task AMoveClosesTheEditorAndTheListAndDetailsShowTheNewPlace()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var (list, details) = await DetailsAsync(run, 102);
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            edit.NavigateToMoveScheduleTaskSequencePage.Execute(null);
            var move = await run.ModelAsync<MoveScheduleTaskSequencePage, MoveScheduleTaskSequencePageViewModel>();
            await ScheduleOpen.Until(() => move.ScheduleTasksList.Count == 2);
            // Going below Foundation (id 100) makes Drywall 2 and pushes Electrical rough-in to 3.
            move.HandleScheduleTaskSelected.Execute(move.ScheduleTasksList.First(t => t.ItemId == 100));
            move.NavigateToAddEditScheduleTask.Execute(null);
            await ScheduleOpen.Until(() => run.CurrentPage is AddEditScheduleTaskPage && edit.MoveAboveOrBelowTaskName?.Contains("Foundation") == true);

            await SaveAsync(run, edit);

            await ScheduleOpen.Until(() => details.TaskName == "2 Drywall");
            // The titles are sorted so the check does not depend on the list's grouping order.
            await BackToListAsync(run, list, () => Listed(list).OrderBy(t => t).SequenceEqual(new[] { "2 Drywall", "3 Electrical rough-in" }));
        }

        [Fact]
        public async Task AnAddedTaskOpensItsDetailsAndShowsInTheList()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var list = await ListAsync(run);
            var listPage = await run.WaitForPageAsync<NewScheduleTasksPage>();
            // The add action is a toolbar item on the list page, found by its automation id.
            AppRun.OnMain(() => ((IMenuItemController)listPage.ToolbarItems.Single(t => t.AutomationId == "addScheduleTaskAction")).Activate());
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            // The new task's editor shows the empty-assignees label before any name is typed.
            await ScheduleOpen.Until(() => run.CurrentPage.Descendants().OfType<Label>().Any(l => l.AutomationId == "noItemsDisplay" && l.Text == "No assignees"));
            edit.TaskName = "Paint";

            await SaveAsync(run, edit);

            // The details page for the new task is fetched after the save, not taken from an
            // earlier step.
            var details = await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
            // Only the end of the title is checked, since the test does not fix the new task's
            // sequence number.
            await ScheduleOpen.Until(() => details.TaskName?.EndsWith("Paint") == true);
            await BackToListAsync(run, list, () => Listed(list).Any(t => t.EndsWith("Paint")));
        }
    }
}
