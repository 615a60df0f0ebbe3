/*
 * Exercises a project's budget from the financials landing page down to one line's details,
 * sub-lines, actuals and change order, and checks how saving a line's completeness flows back into
 * the budget list. OpenBudgetAsync signs in, opens the Budget feature, taps its tab and waits for
 * the two groups. OpenLineAsync then opens one line by its first column text. Returning is done
 * with explicit PopAsync calls, whose count must match the pages pushed. Seed data is changed
 * through AddSubLines or an inline lambda before the app starts, and server state is changed
 * through the Store while pages are open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages;
using Xamarin.Forms;
using SyreRa.Components.RowDisplays;
using Xunit;

namespace SyreRa.Tests.Jobs.Financials
{
    [Collection("Jobs")]
    public class BudgetDetailsTests
    {
        [Fact]
        public async Task ALinesDetailsSubLinesAndActualsShowAndMarkingItCompleteRecomputesTheBudget()
        {
            // AddSubLines gives Framing four sub-lines and a second actual.
            using var run = new AppRun(AddSubLines);
            ProjectFinancialsBudgetViewModel budget = await OpenBudgetAsync(run);

            var details = await OpenLineAsync(run, budget, "Framing");
            // The actuals sum to 38250.5 + 1200 = 39450.5 and the projected total is 59450.5,
            // leaving 60000 - 59450.5 = 549.5 as the difference.
            Assert.Equal((60000m, 39450.5m, 59450.5m, 549.5m), (details.OriginalBudget, details.ActualAmount, details.ProjectedTotalAmount, details.DifferenceAmount));
            details.NavigateToMoreDetailsPage.Execute(null);
            var more = await run.ModelAsync<BudgetMoreDetailsPage, BudgetMoreDetailsPageViewModel>();
            // The sub-lines come back sorted by name, not in the order AddSubLines wrote them.
            Assert.Equal(new[] { "Base contract", "CO #2", "Deck boards", "Stair rail" }, more.BudgetLineItemsList.Select(l => l.DisplayName));
            var subLines = Descendants(run.CurrentPage).OfType<ListView>().Distinct().Single();
            // Only selection sub-lines get a secondary text: a true specification flag shows
            // "Specification", false shows "Selection", and other types show nothing.
            Assert.Equal(new[] { "", "", "Specification", "Selection" }, Rows.Of(subLines).Select(r => Descendants(r).OfType<Label>().Single(l => l.AutomationId == "SecondaryTextDisplay").Text));
            // After sorting, row 1 is the change order sub-line, and its AssociationId of 2 opens
            // change order #2.
            AppRun.OnMain(() => subLines.NotifyRowTapped(1));
            var order = ChangeOrders.Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            await FinancialsRun.Until(() => order.DisplayModel.PageTitle?.StartsWith("Change Order #2 - Outlets") == true);
            // Two pops leave the change order and more-details pages and return to the line's
            // details.
            await run.CurrentPage.Navigation.PopAsync();
            await run.CurrentPage.Navigation.PopAsync();
            details.NavigateToBudgetActuals.Execute(null);
            var actuals = await run.ModelAsync<BudgetActualsPage, BudgetActualsPageViewModel>();
            Assert.Equal(38250.5m + 1200m, actuals.TotalAmount);
            // The added actual lists before the one already in the seed.
            Assert.Equal(new[] { "Lumber top-up", "Framing crew, weeks 1-4" }, actuals.Actuals.Select(a => a.Description));
            actuals.NavigateToBudgetActualDetails.Execute(actuals.Actuals[1]);
            var actual = (BudgetActualDisplayModel)(await run.WaitForPageAsync<BudgetActualDetailPage>()).BindingContext;
            Assert.Equal(38250.5m, actual.Amount);
            // Three pops leave the actual, the actuals list and the line details, ending back on
            // the landing page.
            await run.CurrentPage.Navigation.PopAsync();
            await run.CurrentPage.Navigation.PopAsync();
            await run.CurrentPage.Navigation.PopAsync();

            details = await OpenLineAsync(run, budget, "Electrical");
            details.IsComplete = true;
            details.ToggleBudgetCompleteness.Execute(null);
            // The completeness save reloads the budget list, and the Electrical line's third
            // column then reads 2000.
            await FinancialsRun.Until(() => budget.BudgetLineItemsList.SelectMany(g => g).Any(l => l.FirstColumnText == "Electrical" && l.ThirdColumnPrimaryValue == 2000m));
        }

        [Fact]
        public async Task ASaveTheServerRefusesShowsItsMessageAndPutsTheSwitchBack()
        {
            using var run = new AppRun();
            ProjectFinancialsBudgetViewModel budget = await OpenBudgetAsync(run);
            var details = await OpenLineAsync(run, budget, "Electrical");
            // The permission is removed on the server only after the page has opened, so the
            // client still offers the switch and the server refuses the save.
            run.Server.Services.GetRequiredService<Store>().Find("users", "UserOId", 1)["Permissions"]["CanEditFinancials"] = false;

            details.IsComplete = true;
            details.ToggleBudgetCompleteness.Execute(null);

            await FinancialsRun.Until(() => ((UserDialogs)UserDialogs.Instance).Shown.LastOrDefault() == "Oops: Error saving budget");
            // A refused save sets the switch back to false and stays on the details page.
            Assert.False(details.IsComplete);
            Assert.IsType<BudgetDetailsPage>(run.CurrentPage);
        }

        [Fact]
        public async Task ALineShowsItsShareOfTheTotalAndItsPricePerUnitAndTheSummaryKeepsItsCurrencyAfterARefresh()
        {
            using var run = new AppRun();
            ProjectFinancialsBudgetViewModel budget = await OpenBudgetAsync(run);
            // The base price is read before and after the completeness save reloads the budget, to
            // check that its currency format survives the refresh.
            Assert.Equal("$450,000.00", BasePrice(run));

            var details = await OpenLineAsync(run, budget, "Framing");
            Assert.Equal(("Price per sq ft", "$23.30"), (Row(run, "pricePerSqftDisplay").PrimaryText, Row(run, "pricePerSqftDisplay").DecorationText));
            Assert.Equal("71.7%", Row(run, "percentOfTotalDisplay").DecorationText);

            details.IsComplete = true;
            details.ToggleBudgetCompleteness.Execute(null);
            // With no sub-lines seeded, the completed Framing line shows 38250.5, its seeded
            // actual amount, in the third column.
            await FinancialsRun.Until(() => budget.BudgetLineItemsList.SelectMany(g => g).Any(l => l.FirstColumnText == "Framing" && l.ThirdColumnPrimaryValue == 38250.5m));
            Assert.Equal("$450,000.00", BasePrice(run));
        }

        [Fact]
        public async Task TheClientSeesALinesNotesOnlyWhenTheyAreVisibleToClients()
        {
            using var run = new AppRun(data =>
            {
                data["budgetLines"][0]["Note"] = "Crew rates";
                data["budgetLines"][1]["Note"] = "Panel upgrade included";
                data["budgetLines"][1]["IsNoteVisibleToClients"] = true;
            });
            // Signs in as a client user; only the second line's note is flagged as visible to
            // clients.
            ProjectFinancialsBudgetViewModel budget = await OpenBudgetAsync(run, "lee.client@mail.example", "our-house");
            await OpenLineAsync(run, budget, "Framing");
            // The first line also has a note, but without the flag its editor stays hidden.
            Assert.False(AppRun.Shows(run.Find("budgetNotesEditor")));
            await run.CurrentPage.Navigation.PopAsync();
            await OpenLineAsync(run, budget, "Electrical");
            Assert.True(AppRun.Shows(run.Find("budgetNotesEditor")));
        }

        static DefaultOneRowDisplay Row(AppRun run, string automationId) => (DefaultOneRowDisplay)run.Find(automationId);

        static string BasePrice(AppRun run)
        {
            // The landing page stays in the stack beneath any pushed details page, so it is looked
            // up among the pages on screen rather than taken as the current page.
            var landing = (ProjectFinancialsLandingPageViewModel)((SyreRa.UI.Entities.Interfaces.IBaseAppView)run.PagesOnScreen().OfType<ProjectFinancialsLandingPage>().Single()).Model;
            // The summary tab is index 0, and its first row with the basePriceDisplay id holds the
            // formatted price.
            return Descendants((Element)landing.TabsList[0].TemplatedView).OfType<DefaultOneRowDisplay>().First(r => r.AutomationId == "basePriceDisplay").DecorationText;
        }

        /// <summary>
        /// Walks the logical tree depth first, yielding the root before each child's subtree.
        /// </summary>
        static IEnumerable<Element> Descendants(Element root) => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Descendants));

        static void AddSubLines(JObject data)
        {
            data["budgetLines"][0]["BudgetLineList"] = JArray.FromObject(new object[]
            {
                new { DisplayName = "CO #2", BudgetLineType = "ApprovalDocBudgetLine", AssociationId = 2, RevisedBudgetAmount = 640 },
                new { DisplayName = "Base contract", BudgetLineType = "OtherBudgetLine", RevisedBudgetAmount = 57360 },
                new { DisplayName = "Stair rail", BudgetLineType = "SelectionOptionBudgetLine", IsSpecificationSelectionItem = false, RevisedBudgetAmount = 1200 },
                new { DisplayName = "Deck boards", BudgetLineType = "SelectionItemBudgetLine", IsSpecificationSelectionItem = true, RevisedBudgetAmount = 800 }
            });
            ((JArray)data["budgetActuals"]).Add(JObject.FromObject(new { ProjectCostId = 3, ProjectOId = 10, AccountingCodeId = 100, Amount = 1200, Description = "Lumber top-up", TransactionDate = "2026-12-05" }));
        }

        static async Task<ProjectFinancialsBudgetViewModel> OpenBudgetAsync(AppRun run, string email = "dana@harborline.example", string password = "build-it")
        {
            await run.SignInAsync<SyreRa.UI.Pages.MainTabPage>(email, password);
            await ChangeOrders.Open.FeatureAsync(run, 10, MenuItemType.Budget);
            var landing = await run.ModelAsync<ProjectFinancialsLandingPage, ProjectFinancialsLandingPageViewModel>();
            // The landing page builds its tabs after opening, so the Budget tab's view model is
            // read only once both tabs exist.
            await FinancialsRun.Until(() => landing.TabsList.Count == 2);
            run.TapTab("Budget");
            var budget = (ProjectFinancialsBudgetViewModel)((BindableObject)landing.TabsList[1].TemplatedView).BindingContext;
            // Waits for the budget list to load its two groups before any line is picked.
            await FinancialsRun.Until(() => budget.BudgetLineItemsList.Count == 2);
            return budget;
        }

        static async Task<BudgetDetailsPageViewModel> OpenLineAsync(AppRun run, ProjectFinancialsBudgetViewModel budget, string line)
        {
            // Lines are grouped, so the groups are flattened and the first line with the given
            // name is opened.
            budget.NavigateToBudgetDetails.Execute(budget.BudgetLineItemsList.SelectMany(g => g).First(l => l.FirstColumnText == line));
            return await run.ModelAsync<BudgetDetailsPage, BudgetDetailsPageViewModel>();
        }
    }
}
