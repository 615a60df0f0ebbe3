using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Entities.PageModels.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
using SyreRa.UI.Pages.Settings;
using SyreRa.UI.Pages.Shared;

namespace SyreRa.Tests.Jobs.Selections
{
    /// <summary>
    /// Reaches the selection editor as a user does: a new change order of Park Residence, then
    /// "add a selection".
    /// </summary>
    internal static class SelectionRun
    {
        /// <summary>
        /// An estimate with a 20% markup on labour and a margin column the editor reads as a percentage.
        /// </summary>
        public static void AddEstimateColumns(JObject data)
        {
            data["contractors"][0]["Estimate"]["EstimateUserColumnList"] = JArray.FromObject(new object[]
            {
                new { EstimateUserColumnId = 1, ChargeName = "Markup", CalculationType = "MarkupPercentage", DisplayOrder = 1, CostTypeMultiplierList = new[] { new { ContractorEstimateCostTypeId = 1, Multiplier = 0.2 } } },
                new { EstimateUserColumnId = 2, ChargeName = "Margin", CalculationType = "Percentage", DisplayOrder = 2, CostTypeMultiplierList = new object[0] }
            });
        }

        /// <summary>
        /// Bath fixtures gets a budget with two charges, and its matte black set two cost lines and
        /// two charges.
        /// </summary>
        public static void AddChargesAndCostLines(JObject data)
        {
            JObject selection = (JObject)data["selections"][0];
            selection["OriginalBudgetPrice"] = 3597.44m;
            selection["BudgetLineList"] = JArray.FromObject(new[] { new { Description = "Fixture allowance", Quantity = 1, UnitCost = 3597.44m, SellPrice = 3597.44m } });
            selection["EstimateUserColumnList"] = JArray.FromObject(new[] { new { HeaderText = "Overhead", Amount = 287.35m }, new { HeaderText = "Permit fee", Amount = 73.25m } });
            JObject option = (JObject)selection["SelectionOptionList"][1];
            option["CostLines"] = JArray.FromObject(new[] { new { Description = "Faucet set", Quantity = 2, UnitCost = 900m, SellPrice = 2000m }, new { Description = "Install labor", Quantity = 4, UnitCost = 95m, SellPrice = 420m } });
            option["EstimateUserColumnList"] = JArray.FromObject(new[] { new { HeaderText = "Overhead", Amount = 214.66m }, new { HeaderText = "Delivery charge", Amount = 95.50m } });
        }

        /// <summary>
        /// Door hardware: a free-form selection whose one option the client describes.
        /// </summary>
        public static void AddFreeFormSelection(JObject data)
        {
            ((JArray)data["selections"]).Add(JObject.FromObject(new
            {
                SelectionId = 3, ProjectId = 10, CategoryId = 2, Name = "Door hardware", SelectionItemType = "FreeForm", IsUserAllowedToUpdateSelectionChoice = true,
                BudgetLineList = new[] { new { Description = "Hardware allowance", Quantity = 1, UnitCost = 1200m, SellPrice = 1200m } },
                SelectionOptionList = new[] { new { OptionId = 9, OptionNumber = 1, Description = "", Price = 0, IsSelected = false } }
            }));
        }

        public static async Task<AddEditSelectionPageViewModel> OpenSelectionEditorAsync(this AppRun run)
        {
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.ChangeOrder);
            var list = await run.ModelAsync<ChangeOrderListPage, ChangeOrderListPageViewModel>();
            list.AddChangeOrder.Execute(null);
            var changeOrder = await run.ModelAsync<AddEditChangeOrderPage, AddEditChangeOrderPageViewModel>();
            changeOrder.NavigateToAddEditSelectionPage.Execute(null);
            return await run.ModelAsync<AddEditSelectionPage, AddEditSelectionPageViewModel>();
        }

        public static async Task PickCategoryAsync(this AppRun run, AddEditSelectionPageViewModel selection, string category)
        {
            selection.NavigateToCategorySelectionPage.Execute(null);
            var picker = await run.ModelAsync<DefaultOneRowDisplayListPage, DefaultOneRowDisplayListPageViewModel>();
            await FinancialsRun.Until(() => picker.DisplayList.Any());
            picker.HandleListItemSelected.Execute(picker.DisplayList.First(c => c.Description == category));
            await run.WaitForPageAsync<AddEditSelectionPage>();
        }

        /// <summary>
        /// Opens the cost line editor for a new line (or the given one), fills in what is given.
        /// </summary>
        public static async Task<AddEditSpecAndSelectionCostLinePageViewModel> OpenCostLineAsync(this AppRun run, AddEditSelectionPageViewModel selection, object line = null)
        {
            selection.NavigateToAddEditSpecAndSelectionCostLinePage.Execute(line);
            var costLine = await run.ModelAsync<AddEditSpecAndSelectionCostLinePage, AddEditSpecAndSelectionCostLinePageViewModel>();
            await FinancialsRun.Until(() => costLine.CostLineDisplayModel?.AvailableCostTypes.Count > 0);
            // Lets the page fill its pickers (which clears the picked cost type) before the user picks.
            await Task.Delay(200);
            return costLine;
        }

        /// <summary>
        /// Picks the cost type in its picker, which sets the column rates to its defaults.
        /// </summary>
        public static void PickCostType(this AddEditSpecAndSelectionCostLinePageViewModel costLine, string type)
        {
            costLine.CostLineDisplayModel.SelectedCostType = costLine.CostLineDisplayModel.AvailableCostTypes.First(t => t.Description == type);
        }

        public static async Task PickCostCodeAsync(this AppRun run, AddEditSpecAndSelectionCostLinePageViewModel costLine, string code)
        {
            costLine.NavigateToAccountingSettingsPage.Execute(null);
            var codes = await run.ModelAsync<AccountingSettingsPage, AccountSettingsPageViewModel>();
            await FinancialsRun.Until(() => codes.SelectableItems.Any());
            codes.UpdateSelectedAccountingSetting.Execute(codes.SelectableItems.First(c => c.Description == code));
            await run.WaitForPageAsync<AddEditSpecAndSelectionCostLinePage>();
        }
    }
}
