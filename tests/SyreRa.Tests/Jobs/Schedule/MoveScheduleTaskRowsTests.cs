/*
 * Drives the real schedule pages to move the Drywall task (id 102) within the sequence. The
 * details open the editor, and the editor opens the move page. There a ticked row and the single
 * toolbar action send the choice back to the editor, and a save writes it. Each step awaits the
 * next page's model because navigation completes asynchronously. The second test checks that a
 * search narrowing the rows keeps the ticked choice.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Schedule
{
    [Collection("Jobs")]
    public class MoveScheduleTaskRowsTests
    {
        [Fact]
        public async Task ATaskIsMovedBelowTheOneTickedInTheMovePagesRows()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var details = await ScheduleTaskTests.DetailsAsync(run, "Drywall");
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            edit.NavigateToMoveScheduleTaskSequencePage.Execute(null);
            var move = await run.ModelAsync<MoveScheduleTaskSequencePage, MoveScheduleTaskSequencePageViewModel>();
            // Both rows must have loaded before the ListView is read, or the Single lookup below
            // finds no Foundation row.
            await ScheduleOpen.Until(() => move.ScheduleTasksList.Count == 2);

            var page = await run.WaitForPageAsync<MoveScheduleTaskSequencePage>();
            var foundation = Rows.Of(page.Descendants().OfType<ListView>().First()).Cast<DefaultTwoRowDisplay>().Single(r => r.PrimaryText.Contains("Foundation"));
            // Ticking goes through a real row tap rather than the model's selection command.
            Rows.Tap(foundation);
            // The check image is the visible sign that the tap selected the row.
            await ScheduleOpen.Until(() => foundation.RightImageSource == "Check.png");
            // The move page has exactly one toolbar item, and it confirms the choice and returns
            // to the editor.
            AppRun.OnMain(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            await run.WaitForPageAsync<AddEditScheduleTaskPage>();
            await ScheduleOpen.Until(() => edit.MoveAboveOrBelowTaskName?.Contains("Foundation") == true);

            edit.SaveScheduleTask.Execute(null);
            // With tasks numbered 1 Foundation, 2 Electrical rough-in and 3 Drywall, going below
            // Foundation stores Drywall as 2.
            await ScheduleOpen.Until(() => (int)ScheduleTaskTests.Stored(run, 102)["SequenceNumber"] == 2);
        }

        [Fact]
        public async Task ATickedRowThatASearchHidesIsStillTheOneTheTaskGoesBelow()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var details = await ScheduleTaskTests.DetailsAsync(run, "Drywall");
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            edit.NavigateToMoveScheduleTaskSequencePage.Execute(null);
            var move = await run.ModelAsync<MoveScheduleTaskSequencePage, MoveScheduleTaskSequencePageViewModel>();
            await ScheduleOpen.Until(() => move.ScheduleTasksList.Count == 2);

            var page = await run.WaitForPageAsync<MoveScheduleTaskSequencePage>();
            var foundation = Rows.Of(page.Descendants().OfType<ListView>().First()).Cast<DefaultTwoRowDisplay>().Single(r => r.PrimaryText.Contains("Foundation"));
            Rows.Tap(foundation);
            await ScheduleOpen.Until(() => foundation.RightImageSource == "Check.png");
            // The search runs on the main thread since it rebinds the list, and "electrical"
            // leaves one row, hiding the ticked Foundation row.
            AppRun.OnMain(() => { move.SearchBarText = "electrical"; move.Search.Execute(null); });
            await ScheduleOpen.Until(() => move.ScheduleTasksList.Count == 1);
            AppRun.OnMain(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            await run.WaitForPageAsync<AddEditScheduleTaskPage>();

            // The editor still names Foundation, so the tick outlived the filtering that hid it.
            await ScheduleOpen.Until(() => edit.MoveAboveOrBelowTaskName?.Contains("Foundation") == true);
        }
    }
}
