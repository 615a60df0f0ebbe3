/*
 * Exercises the selection editor and its cost-line editor through their view models. It checks
 * that line totals include the markup, margin and tax columns added by
 * SelectionRun.AddEstimateColumns, and that saving a selection carries its total into a change
 * order. It also checks that missing or out-of-range fields keep the user on the page with a
 * single listed message and store nothing. Each test opens the editor through AppRun helpers, sets
 * properties directly, and reads results from the view models, the dialog record or the server
 * Store.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Api;
using SyreRa.Tests.Jobs.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
using Xunit;

namespace SyreRa.Tests.Jobs.Selections
{
    [Collection("Jobs")]
    public class AddEditSelectionTests
    {
        [Fact]
        public async Task ANewSelectionWithTwoCostLinesTotalsThemAndJoinsTheChangeOrder()
        {
            // AddEstimateColumns seeds the markup, margin and tax columns that the totals below
            // depend on.
            using var run = new AppRun(SelectionRun.AddEstimateColumns);
            var selection = await run.OpenSelectionEditorAsync();
            selection.SelectionName = "Range hood";
            selection.Description = "Stainless, 36 in";
            await run.PickCategoryAsync(selection, "Kitchen");
            Assert.Equal("Kitchen", selection.Category);

            var costLine = await run.OpenCostLineAsync(selection);
            costLine.CostLineDisplayModel.Description = "Hood unit";
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.UnitCost = 500;
            costLine.CostLineDisplayModel.Quantity = 2;
            await run.PickCostCodeAsync(costLine, "Electrical");
            // The bare cost is 500 × 2 = 1000. The seeded columns bring the line to 1200, a fifth
            // more.
            Assert.Equal(1200m, costLine.CostLineDisplayModel.TotalCostLineAmount);
            costLine.SaveCostLine.Execute(null);
            await run.WaitForPageAsync<AddEditSelectionPage>();

            costLine = await run.OpenCostLineAsync(selection);
            costLine.CostLineDisplayModel.Description = "Duct kit";
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.UnitCost = 100;
            await run.PickCostCodeAsync(costLine, "Electrical");
            costLine.SaveCostLine.Execute(null);
            await run.WaitForPageAsync<AddEditSelectionPage>();
            // The second line is 100 with quantity left at its default, and the same fifth brings
            // it to 120. The selection total is 1200 + 120 = 1320.
            Assert.Equal(1320m, selection.TotalAmount);

            // Opening the editor with an existing row edits that line in place rather than adding
            // a third.
            costLine = await run.OpenCostLineAsync(selection, selection.CostLineDisplayList[1]);
            Assert.Equal("Duct kit", costLine.CostLineDisplayModel.Description);
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.Quantity = 3;
            costLine.SaveCostLine.Execute(null);
            await run.WaitForPageAsync<AddEditSelectionPage>();
            // At quantity 3 the second line is 300, which the columns bring to 360, so the total
            // is 1200 + 360 = 1560.
            Assert.Equal(1560m, selection.TotalAmount);

            selection.SaveSelection.Execute(null);

            var changeOrder = await run.ModelAsync<AddEditChangeOrderPage, AddEditChangeOrderPageViewModel>();
            // Saving the selection opens the change order editor, which holds a line item for the
            // selection's 1560 total.
            Assert.Contains(changeOrder.DisplayModel.ChangeOrderLineItemList, l => l.LineItemAmount == 1560m);
            var stored = run.Server.Services.GetRequiredService<Store>().Where("selections").Single(s => (string)s["Name"] == "Range hood");
            // The Kitchen category is stored by id, and the seed gives it id 2.
            Assert.Equal(2, (int)stored["CategoryId"]);
        }
        [Fact]
        public async Task AColumnEnteredAsAFixedAmountAddsThatAmountToTheLine()
        {
            using var run = new AppRun(SelectionRun.AddEstimateColumns);
            var costLine = await run.OpenCostLineAsync(await run.OpenSelectionEditorAsync());
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.UnitCost = 100;
            var markup = costLine.CostLineDisplayModel.MarkupMarginAndTaxDisplayList[0];

            // The calculation type at index 1 makes column 0 a flat amount, so the line is 100 +
            // 35 = 135 instead of the percentage result.
            markup.SelectedType = markup.AvailableCalculationTypes[1];
            markup.FixedAmount = 35m;

            Assert.Equal(135m, costLine.CostLineDisplayModel.TotalCostLineAmount);
        }

        [Fact]
        public async Task AMarginIsPricedOnTheMarkedUpCost()
        {
            using var run = new AppRun(SelectionRun.AddEstimateColumns);
            var costLine = await run.OpenCostLineAsync(await run.OpenSelectionEditorAsync());
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.UnitCost = 100;

            // The 160 total is 120 / (1 − 0.25). Column 0 marks 100 up to 120, and the margin is a
            // quarter of the final price.
            costLine.CostLineDisplayModel.MarkupMarginAndTaxDisplayList[1].PercentageRate = 25m;

            Assert.Equal(160m, costLine.CostLineDisplayModel.TotalCostLineAmount);
        }

        [Theory]
        [InlineData("name", "The selection needs a name.")]
        [InlineData("category", "The selection needs a category.")]
        [InlineData("description", "Each option needs a description.")]
        public async Task ASelectionMissingAFieldIsNotSavedAndItsMessageShows(string missing, string message)
        {
            // No estimate columns are seeded, because the selection-level checks do not use them.
            using var run = new AppRun();
            var selection = await run.OpenSelectionEditorAsync();
            if (missing != "name") selection.SelectionName = "Range hood";
            if (missing != "description") selection.Description = "Stainless, 36 in";
            if (missing != "category") await run.PickCategoryAsync(selection, "Kitchen");

            // The dialog count is taken before saving, so the wait ends on a dialog raised by this
            // save and not on an earlier one.
            int shown = Shown.Count;
            selection.SaveSelection.Execute(null);

            await FinancialsRun.Until(() => Shown.Count > shown);
            AssertOnlyMessage("Oops: Before saving, please fix the following:", message);
            Assert.IsType<AddEditSelectionPage>(run.CurrentPage);
            // The selection's name must not appear in the store, proving the refused save wrote
            // nothing.
            Assert.DoesNotContain(run.Server.Services.GetRequiredService<Store>().Where("selections"), s => (string)s["Name"] == "Range hood");
        }

        [Theory]
        [InlineData("description", "The line needs a description.")]
        [InlineData("cost code", "The line needs a cost code.")]
        [InlineData("margin", "Markups and margins can't add up to more than 99%.")]
        [InlineData("column amount", "can't be more than 9,999,999.99.")]
        public async Task ACostLineWithAMistakeIsNotSavedAndItsMessageShows(string mistake, string message)
        {
            using var run = new AppRun(SelectionRun.AddEstimateColumns);
            var selection = await run.OpenSelectionEditorAsync();
            var costLine = await run.OpenCostLineAsync(selection);
            costLine.PickCostType("Labor");
            costLine.CostLineDisplayModel.UnitCost = 100;
            if (mistake != "description") costLine.CostLineDisplayModel.Description = "Hood unit";
            if (mistake != "cost code") await run.PickCostCodeAsync(costLine, "Electrical");
            var columns = costLine.CostLineDisplayModel.MarkupMarginAndTaxDisplayList;
            // A 100% margin makes markups plus margins exceed the 99% limit.
            if (mistake == "margin") columns[1].PercentageRate = 100;
            if (mistake == "column amount")
            {
                // A 1000% column on 1,000,000 comes to 10,000,000, over the 9,999,999.99 column
                // limit.
                costLine.CostLineDisplayModel.UnitCost = 1000000m;
                columns[0].PercentageRate = 1000m;
            }

            int shown = Shown.Count;
            costLine.SaveCostLine.Execute(null);

            await FinancialsRun.Until(() => Shown.Count > shown);
            AssertOnlyMessage("Oops: Before saving the line, please fix the following:", message);
            Assert.IsType<AddEditSpecAndSelectionCostLinePage>(run.CurrentPage);
            // An empty cost line list shows the refused line was never added to the selection.
            Assert.Empty(selection.CostLineDisplayList);
        }

        /// <summary>
        /// The last dialog starts with the title and prefix and lists only the code's message.
        /// </summary>
        static void AssertOnlyMessage(string start, string line)
        {
            // The newest recorded dialog is the one checked. It must start with the title and
            // prefix and end with the expected line.
            string message = Shown.Last();
            Assert.StartsWith(start, message);
            Assert.EndsWith(line, message);
            // Each problem is listed after one bullet, so exactly one bullet means only the
            // expected mistake was reported.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(message, "●"));
        }

        /// <summary>
        /// This is the record of shown dialogs kept by the test UserDialogs. It is shared across
        /// tests, which is why callers compare counts rather than contents.
        /// </summary>
        static System.Collections.Generic.List<string> Shown => ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Shown;
    }
}
