/*
 * Exercises the purchase order list of a project: text search, the filter page with status and
 * trade partner, the empty list of a prospect project compared with an open one, and the
 * no-results screen. Titles flattens the grouped list into sorted titles, so each check depends
 * only on which orders show and never on their grouping or order. Each test signs in, opens the
 * feature for a project and waits for the list to settle before searching, filtering or going
 * back.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using Xunit;

namespace SyreRa.Tests.Jobs.PurchaseOrders
{
    [Collection("Jobs")]
    public class PurchaseOrderListTests
    {
        /// <summary>
        /// Sorted titles across every group.
        /// </summary>
        static string[] Titles(PurchaseOrdersPageViewModel list) => list.PurchaseOrdersDisplayList.SelectMany(g => g).Select(p => p.FirstLabelText).OrderBy(t => t).ToArray();

        [Fact]
        public async Task TheListIsSearchedAndFilteredByStatusAndTradePartner()
        {
            using var run = new AppRun(data =>
            {
                // A draft issued to the same trade partner, so only the status sets it apart.
                var order = (JObject)data["purchaseOrders"][0].DeepClone();
                // The clone keeps the first order's partner, so the status filter alone must
                // exclude it.
                order["PurchaseOrderId"] = 3;
                order["Number"] = 3;
                order["Title"] = "Panel upgrade";
                order["PurchaseOrderStatusType"] = "Draft";
                ((JArray)data["purchaseOrders"]).Add(order);
            });
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            await Open.FeatureAsync(run, 10, MenuItemType.PurchaseOrders);
            var list = Open.Vm<PurchaseOrdersPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersPage>());
            // The clone makes three orders before any search.
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 3), string.Join("|", Titles(list)));

            // "lumber" matches only the "Framing lumber" order.
            run.Type("searchPurchaseOrderEntry", "lumber");
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 1));
            Assert.Contains("Framing lumber", Titles(list).Single());
            // Cancelling the search brings all three back.
            run.Tap("cancelPurchaseOrdersSearchAction");
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 3));

            var searchView = (Xamarin.Forms.Element)run.Find("purchaseOrdersSearchView");
            // The filter button is found by name inside the search view and clicked on the main
            // thread.
            AppRun.OnMain(() => ((Xamarin.Forms.IButtonController)searchView.FindByName("FilterButton")).SendClicked());
            var filter = Open.Vm<PurchaseOrdersFilterPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersFilterPage>());
            var statusPicker = (Xamarin.Forms.Picker)run.Find("purchaseOrdersStatusTypeSelector");
            // The picker is set by index: the Released entry's position in the view model's status
            // list.
            statusPicker.SelectedIndex = filter.PurchaseOrderStatusTypeList.IndexOf(filter.PurchaseOrderStatusTypeList.Single(s => s.TypeId == (int)PurchaseOrderStatusType.Released));
            var assignees = Open.Vm<PurchaseOrdersAssigneeFilterPageViewModel>(await Open.TapAsync<PurchaseOrdersAssigneeFilterPage>(run, filter.NavigateToAssigneeFilterPage));
            Assert.True(await Open.WaitAsync(() => assignees.AssignableUsersDisplayList.Any(u => u.AssigneeId == 4)));
            assignees.PopoutToPurchaseOrdersFilterPage.Execute(assignees.AssignableUsersDisplayList.First(u => u.AssigneeId == 4));
            await run.WaitForPageAsync<PurchaseOrdersFilterPage>();
            // Picking the partner on the assignee page fills the filter's SelectedAssignee with
            // that id.
            Assert.Equal(4, filter.SelectedAssignee.TypeId);

            filter.PopoutToPurchaseOrdersPage.Execute(null);
            await run.WaitForPageAsync<PurchaseOrdersPage>();
            // Released and partner 4 together leave only the seeded, released "Electrical
            // rough-in" order.
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 1), string.Join("|", Titles(list)));
            Assert.Contains("Electrical rough-in", Titles(list).Single());
            // The list's filtered-by text names the chosen status.
            Assert.Contains(filter.SelectedPurchaseOrderStatusType.Description, list.PurchaseOrdersFilteredByText);
        }

        [Fact]
        public async Task AProspectProjectsEmptyListReadsItsSentenceAndOffersNoAdd()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // Project 12 is at the prospect stage.
            await Open.FeatureAsync(run, 12, MenuItemType.PurchaseOrders);
            var page = await run.WaitForPageAsync<PurchaseOrdersPage>();
            var sentence = (Xamarin.Forms.Label)run.Find("noPurchaseOrdersDisplay");
            await AppRun.Until(() => AppRun.Shows(sentence), "The empty list's sentence");

            Assert.Equal("There are no purchase orders while the project is at the prospect stage.", sentence.Text);
            // A prospect project offers no Add toolbar item.
            Assert.DoesNotContain(page.ToolbarItems, t => t.AutomationId == "addPurchaseOrderToolbarItem");

            // An open project's empty list, opened next, offers Add and reads no sentence. Each
            // overview is left once it has loaded, its counts too, as a user reads it first.
            run.Activity.OnBackPressed();
            var overview = Open.Vm<ProjectOverviewPageViewModel>(await run.WaitForPageAsync<ProjectOverviewPage>());
            // The overview is left only once it can load again, that is, after its first load.
            await AppRun.Until(() => overview.Load.CanExecute(null), "The prospect's overview");
            bool loaded = false;
            // The handler is attached before navigating, so it catches the moment project 11's
            // overview stops being busy; |= keeps the flag true once set.
            overview.PropertyChanged += (_, e) => loaded |= e.PropertyName == nameof(overview.IsBusy) && !overview.IsBusy && overview.ProjectBasicInfo?.ProjectId == 11;
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<ProjectsPage>();
            await Open.ProjectAsync(run, 11);
            // Project 11's overview must have loaded before its purchase orders are opened.
            await AppRun.Until(() => loaded, "The open project's overview");
            await Open.FeatureAsync(run, 11, MenuItemType.PurchaseOrders);
            page = await run.WaitForPageAsync<PurchaseOrdersPage>();
            sentence = (Xamarin.Forms.Label)run.Find("noPurchaseOrdersDisplay");
            Assert.True(await Open.WaitAsync(() => page.ToolbarItems.Any(t => t.AutomationId == "addPurchaseOrderToolbarItem") && AppRun.Shows(sentence)), "The open project's empty list with Add");
            // The open project shows the same label, but empty.
            Assert.Equal("", sentence.Text);
        }

        [Fact]
        public async Task ASearchThatMatchesNothingShowsTheNoResultsScreenUntilItIsCleared()
        {
            using var run = new AppRun();
            var list = await PurchaseOrderDetailsTests.ListAsync(run, 2);
            var noResults = (Xamarin.Forms.VisualElement)run.Find("noResultsFoundView");
            // The no-results screen starts hidden while the two seeded orders show.
            Assert.False(noResults.IsVisible);

            // "gravel" matches no order.
            run.Type("searchPurchaseOrderEntry", "gravel");
            await AppRun.Until(() => noResults.IsVisible, "The no-results screen");
            run.Tap("cancelPurchaseOrdersSearchAction");
            await AppRun.Until(() => !noResults.IsVisible, "The list again");
            // Clearing the search restores both orders.
            Assert.Equal(2, Titles(list).Length);
        }
    }
}
