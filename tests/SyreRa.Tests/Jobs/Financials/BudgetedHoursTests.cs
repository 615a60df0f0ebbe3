/*
 * Covers a project's budgeted hours screens: the per-cost-code list, one line's details and
 * estimated hours, and saving a line's notes to the server store. OpenHoursAsync signs in and
 * opens the feature from the project's page. Tests then pick a line by cost code id through the
 * list's command. AddHours seeds a selection on the first line and adds a second Electrical line,
 * so the two lines can be told apart.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.Hours;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Financials
{
    [Collection("Jobs")]
    public class BudgetedHoursTests
    {
        [Fact]
        public async Task TheHoursListShowsEachCostCodeAndANoteSavedOnOneComesBackInTheList()
        {
            using var run = new AppRun(AddHours);
            var list = await OpenHoursAsync(run);
            // The chevron shows each line's remaining hours, and 331.50 + 40.00 gives the 371.50
            // total.
            Assert.Equal(new[] { ("Framing", "331.50"), ("Electrical", "40.00") }, list.BudgetedHoursDisplayList.Select(h => (h.PrimaryText, h.ChevronText)));
            Assert.Equal("371.50", list.TotalHoursDisplayText);

            // The command takes a cost code id; 100 is the Framing line.
            list.NavigateToBudgetedHourDetailsPage.Execute(100);
            var details = await run.ModelAsync<BudgetedHourDetailsPage, BudgetedHourDetailsPageViewModel>();
            // Remaining hours are estimated less worked: 340 - 8.5 = 331.5.
            Assert.Equal((340m, 8.5m, 331.5m), (details.EstimatedHours, details.WorkedHours, details.RemainingHours));
            details.NavigateToBudgetEstimatedHoursPage.Execute(null);
            var estimated = await run.ModelAsync<BudgetEstimatedHoursPage, BudgetEstimatedHoursPageViewModel>();
            Assert.Equal(new[] { "Stair framing" }, estimated.EstimatedHoursDisplayList.Select(s => s.SpecSelectionName));
            await run.CurrentPage.Navigation.PopAsync();

            // Notes set on the view model are saved by the update command, which then returns to
            // the list.
            details.Notes = "Crew of three from Monday";
            details.UpdateBudgetHour.Execute(null);

            await run.WaitForPageAsync<BudgetedHoursPage>();
            Assert.Equal("Crew of three from Monday", (string)run.Server.Services.GetRequiredService<Store>().Find("budgetHours", "BudgetHourId", 1)["Notes"]);
        }

        [Fact]
        public async Task NotesSavedOnTwoLinesInTurnStayOnTheirOwnLines()
        {
            using var run = new AppRun(AddHours);
            var list = await OpenHoursAsync(run);
            foreach (var (costCode, notes) in new[] { (100, "Framing note"), (200, "Electrical note") })
            {
                list.NavigateToBudgetedHourDetailsPage.Execute(costCode);
                var details = await run.ModelAsync<BudgetedHourDetailsPage, BudgetedHourDetailsPageViewModel>();
                Assert.Equal(costCode == 100 ? "Framing" : "Electrical", details.PageTitle);
                // Here the note goes through the real Editor and the save through the toolbar
                // item, following the same path as a user's typing and tap.
                AppRun.OnMain(() => Editor(run.Find("budgetHourNotesEditor")).Text = notes);
                // The save command becomes executable only once the typed text has reached the
                // view model.
                await FinancialsRun.Until(() => details.UpdateBudgetHour.CanExecute(null));
                AppRun.OnMain(() => ((IMenuItemController)run.CurrentPage.ToolbarItems.Single(t => t.AutomationId == "saveBudgetHourAction")).Activate());
                await run.WaitForPageAsync<BudgetedHoursPage>();
            }

            var store = run.Server.Services.GetRequiredService<Store>();
            // The second save may finish after navigation, so it is awaited before checking that
            // the first line kept its own note.
            await FinancialsRun.Until(() => (string)store.Find("budgetHours", "BudgetHourId", 2)["Notes"] == "Electrical note");
            Assert.Equal("Framing note", (string)store.Find("budgetHours", "BudgetHourId", 1)["Notes"]);
        }

        [Fact]
        public async Task SavingOnAProjectArchivedMeanwhileShowsItsMessageAndGoesBackToTheProjects()
        {
            using var run = new AppRun();
            var list = await OpenHoursAsync(run);
            list.NavigateToBudgetedHourDetailsPage.Execute(100);
            var details = await run.ModelAsync<BudgetedHourDetailsPage, BudgetedHourDetailsPageViewModel>();
            // The project is archived on the server after the details page opened, so the save
            // fails there.
            run.Server.Services.GetRequiredService<Store>().Find("projects", "ProjectId", 10)["Status"] = "Archived";

            details.UpdateBudgetHour.Execute(null);

            await run.WaitForPageAsync<ProjectsPage>();
            // The failure's message is shown and the app returns to the projects list.
            Assert.Contains("Oops: This project is archived.", ((UserDialogs)UserDialogs.Instance).Shown);
        }

        /// <summary>
        /// Returns the root if it is an Editor, otherwise the first Editor found depth first among
        /// its logical descendants, or null.
        /// </summary>
        static Editor Editor(Element root) => root as Editor ?? ((IElementController)root).LogicalChildren.Select(Editor).FirstOrDefault(e => e != null);

        static void AddHours(JObject data)
        {
            data["budgetHours"][0]["BudgetHourSelectionList"] = JArray.FromObject(new[] { new { SelectionId = 1, SelectionDisplayName = "Stair framing", OriginalHours = 24, RevisedHours = 30 } });
            ((JArray)data["budgetHours"]).Add(JObject.FromObject(new { BudgetHourId = 2, ProjectId = 10, CostCodeId = 200, AccountingCodeDisplayName = "Electrical", OriginalHours = 40 }));
        }

        static async Task<BudgetedHoursPageViewModel> OpenHoursAsync(AppRun run)
        {
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.BudgetedHours);
            return await run.ModelAsync<BudgetedHoursPage, BudgetedHoursPageViewModel>();
        }
    }
}
