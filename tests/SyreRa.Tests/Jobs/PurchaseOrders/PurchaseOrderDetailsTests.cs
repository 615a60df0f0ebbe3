using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.PurchaseOrders
{
    [Collection("Jobs")]
    public class PurchaseOrderDetailsTests
    {
        /// <summary>
        /// A third, released order with a payment.
        /// </summary>
        static void WithAPaidOrder(JObject data)
        {
            var order = (JObject)data["purchaseOrders"][0].DeepClone();
            order["PurchaseOrderId"] = 3;
            order["Number"] = 3;
            order["Title"] = "Panel upgrade";
            order["PurchaseOrderPaymentList"] = JArray.FromObject(new[] { new { PurchaseOrderPaymentId = 1, PurchaseOrderId = 3, Amount = 1500, PaymentDate = "2026-12-05T00:00:00" } });
            ((JArray)data["purchaseOrders"]).Add(order);
        }

        internal static async Task<PurchaseOrdersPageViewModel> ListAsync(AppRun run, int count)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            await Open.FeatureAsync(run, 10, MenuItemType.PurchaseOrders);
            var list = Open.Vm<PurchaseOrdersPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersPage>());
            Assert.True(await Open.WaitAsync(() => list.PurchaseOrdersDisplayList.SelectMany(g => g).Count() == count));
            return list;
        }

        static async Task<PurchaseOrderDetailsPageViewModel> DetailsAsync(AppRun run, PurchaseOrdersPageViewModel list, int id)
        {
            var details = Open.Vm<PurchaseOrderDetailsPageViewModel>(await Open.TapAsync<PurchaseOrderDetailsPage>(run, list.NavigateToPurchaseOrderDetails, list.PurchaseOrdersDisplayList.SelectMany(g => g).First(p => p.ItemId == id)));
            Assert.True(await Open.WaitAsync(() => !string.IsNullOrEmpty(details.PurchaseOrderTitle)));
            return details;
        }

        [Fact]
        public async Task EachOrdersHistoryPageShowsItsTitle()
        {
            using var run = new AppRun(WithAPaidOrder);
            var list = await ListAsync(run, 3);
            foreach (var (id, title) in new[] { (1, "Electrical rough-in"), (3, "Panel upgrade") })
            {
                await DetailsAsync(run, list, id);
                AppRun.OnMain(() => ((IButtonController)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "purchaseOrderHistoryAction")).SendClicked());
                var history = await run.WaitForPageAsync<EventHistoryPage>();

                Assert.True(await Open.WaitAsync(() => history.Title?.EndsWith("History") == true), "title: " + history.Title);
                Assert.StartsWith("PO-" + id, history.Title);
                Assert.Contains(title, history.Title);
                run.Activity.OnBackPressed();
                await run.WaitForPageAsync<PurchaseOrderDetailsPage>();
                run.Activity.OnBackPressed();
                await run.WaitForPageAsync<PurchaseOrdersPage>();
            }
        }

        [Fact]
        public async Task ALineShowsItsTotalWithTheCurrencyTheFirstTimeItIsOpened()
        {
            using var run = new AppRun(data => data["projects"][0]["CurrencySymbol"] = "£");
            await DetailsAsync(run, await ListAsync(run, 2), 1);
            var list = run.CurrentPage.Descendants().OfType<ListView>().First();
            string Amount(string row) => Rows.Of(list).Cast<SyreRa.Components.RowDisplays.DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == row)?.DecorationText;
            await AppRun.Until(() => (Amount("Rough-in labor"), Amount("Wire and boxes"), Amount("Total")) == ("£3,400.00", "£1,200.00", "£4,600.00"), "The lines' amounts and the total");
            Rows.Tap(Rows.Of(list).Cast<SyreRa.Components.RowDisplays.DefaultTwoRowDisplay>().First(r => r.PrimaryText == "Rough-in labor"));
            var line = await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>();

            var total = (SyreRa.Components.RowDisplays.DefaultOneRowDisplay)run.Find("totalDisplay");
            await AppRun.Until(() => Open.Vm<ViewAddEditPurchaseOrderLineItemPageViewModel>(line).Total == 3400m, "The line's total");
            Assert.Equal("£3,400.00", total.DecorationText);
        }

        [Fact]
        public async Task DetailsOfEachOrderShowItsBillsAndPayments()
        {
            using var run = new AppRun(WithAPaidOrder);
            var list = await ListAsync(run, 3);

            var details = await DetailsAsync(run, list, 1);
            Assert.Contains("Electrical rough-in", details.PurchaseOrderTitle);
            var bills = Open.Vm<PurchaseOrderBillsPageViewModel>(await Open.TapAsync<PurchaseOrderBillsPage>(run, details.NavigateToPurchaseOrderBills));
            Assert.True(await Open.WaitAsync(() => bills.BillsDisplayList.Count == 1));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrderDetailsPage>();
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrdersPage>();

            details = await DetailsAsync(run, list, 3);
            Assert.Contains("Panel upgrade", details.PurchaseOrderTitle);
            var payments = Open.Vm<PurchaseOrderPaymentsAndCreditsPageViewModel>(await Open.TapAsync<PurchaseOrderPaymentsAndCreditsPage>(run, details.NavigateToPurchaseOrderPayments));
            Assert.True(await Open.WaitAsync(() => payments.PaymentsOrCreditsDisplayList.Count == 1));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrderDetailsPage>();

        }
    }
}
