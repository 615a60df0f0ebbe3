using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using Xunit;

namespace SyreRa.Tests.Jobs.PurchaseOrders
{
    [Collection("Jobs")]
    public class PurchaseOrderListTests
    {
        static string[] Titles(PurchaseOrdersPageViewModel list) => list.PurchaseOrdersDisplayList.SelectMany(g => g).Select(p => p.FirstLabelText).OrderBy(t => t).ToArray();

        [Fact]
        public async Task TheListIsSearchedAndATradePartnerIsPickedToFilterBy()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            await Open.FeatureAsync(run, 10, MenuItemType.PurchaseOrders);
            var list = Open.Vm<PurchaseOrdersPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersPage>());
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 2), string.Join("|", Titles(list)));

            list.SearchBarText = "lumber";
            list.Search.Execute(null);
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 1));
            Assert.Contains("Framing lumber", Titles(list).Single());
            list.CancelSearch.Execute(null);
            Assert.True(await Open.WaitAsync(() => Titles(list).Length == 2));

            var filter = Open.Vm<PurchaseOrdersFilterPageViewModel>(await Open.TapAsync<PurchaseOrdersFilterPage>(run, list.NavigateToFilterPage));
            var assignees = Open.Vm<PurchaseOrdersAssigneeFilterPageViewModel>(await Open.TapAsync<PurchaseOrdersAssigneeFilterPage>(run, filter.NavigateToAssigneeFilterPage));
            Assert.True(await Open.WaitAsync(() => assignees.AssignableUsersDisplayList.Any(u => u.AssigneeId == 4)));
            assignees.PopoutToPurchaseOrdersFilterPage.Execute(assignees.AssignableUsersDisplayList.First(u => u.AssigneeId == 4));
            await run.WaitForPageAsync<PurchaseOrdersFilterPage>();
            Assert.Equal(4, filter.SelectedAssignee.TypeId);
        }
    }
}
