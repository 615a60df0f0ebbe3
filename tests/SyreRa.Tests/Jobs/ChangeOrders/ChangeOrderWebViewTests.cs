using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    /// <summary>
    /// No menu of the app opens these pages with the stand-in's data (a draft opens in the web view
    /// only for a user who may edit financials but not change orders), so they are opened from the
    /// change-order list the way the list opens them.
    /// </summary>
    [Collection("Jobs")]
    public class ChangeOrderWebViewTests
    {
        [Fact]
        public async Task TheApprovalPagesAddressThisMachinesServerForTheProjectAndItem()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = await Open.ChangeOrderListAsync(run, 10);
            var navigation = CoreInitializer.Container.Resolve<INavigationHelper>();
            string server = run.Server.Urls.First() + "/mobile/shared/";

            foreach (int id in new[] { 1, 3 })
            {
                await navigation.NavigateAsync<IChangeOrderDetailsWebViewPageViewModel>(list.Navigation, new ChangeOrderDetailsPageDataTransfer { ChangeOrderId = id });
                var details = Open.Vm<ChangeOrderDetailsWebViewPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsWebViewPage>());
                Assert.EndsWith(WebUtility.UrlEncode(server + $"approvaldocdetail.aspx?id={id}&projectOID=10&fromNewApp=true"), details.ChangeOrderDetailsPageUrl);
                run.Activity.OnBackPressed();
                await run.WaitForPageAsync<ChangeOrderListPage>();
            }

            await navigation.NavigateAsync<IChangeOrdersWebViewPageViewModel>(list.Navigation, 10);
            var approvals = Open.Vm<ChangeOrdersWebViewPageViewModel>(await run.WaitForPageAsync<ChangeOrdersWebViewPage>());
            Assert.EndsWith(WebUtility.UrlEncode(server + "approvalslist.aspx?projectoid=10"), approvals.ChangeOrderListPageUrl);
            Assert.StartsWith(run.Server.Urls.First(), approvals.ChangeOrderListPageUrl);
        }
    }
}
