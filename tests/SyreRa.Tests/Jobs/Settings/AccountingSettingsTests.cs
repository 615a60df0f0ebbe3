/*
 * Drives the code picker from a purchase order line item. A shared helper signs in, opens project
 * 10's purchase orders and starts a new line item, and each test then opens the accounting or
 * variance code picker from it. The picker's list fills in the background, so tests poll for items
 * before asserting. Searching narrows the list, a search that matches nothing shows the empty
 * screen, and cancelling brings the full list back. Picking an item returns to the line item page,
 * whose view model then holds the chosen code.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Settings
{
    [Collection("Jobs")]
    public class AccountingSettingsTests
    {
        [Theory]
        [InlineData(true, new[] { "Electrical", "Framing" }, "Framing")]
        [InlineData(false, new[] { "Scope change" }, "Scope change")]
        public async Task ThePickerListsTheCodesSearchesThemAndHandsTheChoiceBack(bool accounting, string[] listed, string picked)
        {
            using var run = new AppRun();
            var line = await LineItemAsync(run);

            (accounting ? line.NavigateToAccountingCodeSettingsPage : line.NavigateToVarianceCodeSettingsPage).Execute(null);
            var picker = await run.PageAsync<AccountingSettingsPage, AccountSettingsPageViewModel>();
            await OpenSettings.UntilAsync(() => picker.SelectableItems.Any());
            Assert.Equal(listed, picker.SelectableItems.Select(i => i.Description));
            // Searches with four middle characters in upper case, so a match must work on a
            // substring and ignore case: "Framing" sends "RAMI" and "Scope change" sends "COPE".
            picker.SearchBarText = picked.Substring(1, 4).ToUpperInvariant();
            picker.Search.Execute(null);
            Assert.Equal(new[] { picked }, picker.SelectableItems.Select(i => i.Description));
            // Handing the single remaining item to the command returns to the line item page, and
            // the wait below lets the next assertion see the updated code.
            picker.UpdateSelectedAccountingSetting.Execute(picker.SelectableItems.Single());

            await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>();
            Assert.Equal(picked, (accounting ? line.AccountingCode : line.VarianceCode).Description);
        }

        [Fact]
        public async Task ASearchThatMatchesNothingShowsNoResultsAndCancelBringsTheListBack()
        {
            using var run = new AppRun();
            var line = await LineItemAsync(run);
            line.NavigateToAccountingCodeSettingsPage.Execute(null);
            var picker = await run.PageAsync<AccountingSettingsPage, AccountSettingsPageViewModel>();
            await OpenSettings.UntilAsync(() => picker.SelectableItems.Any());

            picker.SearchBarText = "plumbing";
            picker.Search.Execute(null);
            Assert.True(picker.IsNoResultsScreenVisible);
            picker.CancelSearch.Execute(null);

            Assert.False(picker.IsNoResultsScreenVisible);
            // Two matches the accounting codes listed in the first theory case, so after
            // cancelling the full list is back rather than the filtered one.
            Assert.Equal(2, picker.SelectableItems.Count);
        }

        /// <summary>
        /// Each step awaits the next page's view model and, where a list loads in the background,
        /// polls until it has items before running a command on it. Without a wait, First or
        /// Execute would see an empty collection.
        /// </summary>
        private static async Task<ViewAddEditPurchaseOrderLineItemPageViewModel> LineItemAsync(AppRun run)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var projects = await run.PageAsync<ProjectsPage, ProjectsPageViewModel>();
            await OpenSettings.UntilAsync(() => projects.Projects.SelectMany(g => g).Any());
            // Projects come in groups, so SelectMany flattens them before the one with id 10 is
            // picked.
            projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).First(p => p.ProjectId == 10));
            var overview = await run.PageAsync<ProjectOverviewPage, ProjectOverviewPageViewModel>();
            await OpenSettings.UntilAsync(() => overview.MenuItems.Any(m => m.MenuItemType == MenuItemType.PurchaseOrders));
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == MenuItemType.PurchaseOrders));
            var orders = await run.PageAsync<PurchaseOrdersPage, PurchaseOrdersPageViewModel>();
            orders.NavigateToAddPurchaseOrder.Execute(null);
            var order = await run.PageAsync<AddEditPurchaseOrdersPage, AddEditPurchaseOrderPageViewModel>();
            order.NavigateToAddPurchaseOrderLineItem.Execute(null);
            return await run.PageAsync<ViewAddEditPurchaseOrderLineItemPage, ViewAddEditPurchaseOrderLineItemPageViewModel>();
        }
    }
}
