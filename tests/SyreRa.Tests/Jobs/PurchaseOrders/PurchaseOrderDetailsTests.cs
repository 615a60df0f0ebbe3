/*
 * Checks how a purchase order reads and acts on its details page: history titles, lines and totals
 * in the project's currency, file and photo rows with their sizes, bills and payments, and the
 * accepted, declined and voided states. ListAsync signs in, opens the purchase orders feature of
 * project 10 and waits for a given count; it is shared with the other purchase order test classes.
 * DetailsAsync opens an order by id, and ChangeStatusAsync and StatusReadsAsync tap a status
 * action and compare the header and acceptance row with an expected text. Seed data is adjusted
 * per test through the JObject passed to AppRun.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.Components.RowDisplays;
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
            // Deep cloning the first order copies all its other fields for the new one while
            // leaving the first order untouched.
            var order = (JObject)data["purchaseOrders"][0].DeepClone();
            order["PurchaseOrderId"] = 3;
            order["Number"] = 3;
            order["Title"] = "Panel upgrade";
            order["PurchaseOrderPaymentList"] = JArray.FromObject(new[] { new { PurchaseOrderPaymentId = 1, PurchaseOrderId = 3, Amount = 1500, PaymentDate = "2026-12-05T00:00:00" } });
            ((JArray)data["purchaseOrders"]).Add(order);
        }

        /// <summary>
        /// The list is ready only when it shows the expected count across all its groups; the
        /// default sign-in is the contractor's.
        /// </summary>
        internal static async Task<PurchaseOrdersPageViewModel> ListAsync(AppRun run, int count, string email = "dana@harborline.example", string password = "build-it")
        {
            await run.SignInAsync<MainTabPage>(email, password);
            await Open.FeatureAsync(run, 10, MenuItemType.PurchaseOrders);
            var list = Open.Vm<PurchaseOrdersPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersPage>());
            Assert.True(await Open.WaitAsync(() => list.PurchaseOrdersDisplayList.SelectMany(g => g).Count() == count));
            return list;
        }

        static async Task<PurchaseOrderDetailsPageViewModel> DetailsAsync(AppRun run, PurchaseOrdersPageViewModel list, int id)
        {
            var details = Open.Vm<PurchaseOrderDetailsPageViewModel>(await Open.TapAsync<PurchaseOrderDetailsPage>(run, list.NavigateToPurchaseOrderDetails, list.PurchaseOrdersDisplayList.SelectMany(g => g).First(p => p.ItemId == id)));
            // A non-empty title marks the loaded order, since the page appears before its data
            // does.
            Assert.True(await Open.WaitAsync(() => !string.IsNullOrEmpty(details.PurchaseOrderTitle)));
            return details;
        }

        [Fact]
        public async Task EachOrdersHistoryPageShowsItsTitle()
        {
            using var run = new AppRun(WithAPaidOrder);
            var list = await ListAsync(run, 3);
            // Order 1 is seeded and order 3 comes from WithAPaidOrder, so both stored and added
            // orders are covered.
            foreach (var (id, title) in new[] { (1, "Electrical rough-in"), (3, "Panel upgrade") })
            {
                await DetailsAsync(run, list, id);
                // The history button is reached through the header or footer and clicked on the
                // main thread.
                AppRun.OnMain(() => ((IButtonController)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "purchaseOrderHistoryAction")).SendClicked());
                var history = await run.WaitForPageAsync<EventHistoryPage>();

                // The title arrives after the page, so the test waits until it ends with
                // "History".
                Assert.True(await Open.WaitAsync(() => history.Title?.EndsWith("History") == true), "title: " + history.Title);
                // History titles start with the "PO-" prefix and the order's id.
                Assert.StartsWith("PO-" + id, history.Title);
                Assert.Contains(title, history.Title);
                // Two backs return through the details page to the list, ready for the next order.
                run.Activity.OnBackPressed();
                await run.WaitForPageAsync<PurchaseOrderDetailsPage>();
                run.Activity.OnBackPressed();
                await run.WaitForPageAsync<PurchaseOrdersPage>();
            }
        }

        /// <summary>
        /// A row as it reads: its text and its amount (or size).
        /// </summary>
        static string Text(View row) => row switch
        {
            DefaultTwoRowDisplay r => $"{r.PrimaryText} {r.DecorationText}",
            DefaultOneRowDisplay r => $"{r.PrimaryText} {r.DecorationText}",
            _ => row.Descendants().OfType<Label>().Single().Text
        };

        /// <summary>
        /// Joins the list's rows as they read, separated by "|", for one string comparison.
        /// </summary>
        static string Shown(ListView list) => string.Join("|", Rows.Of(list).Select(Text));

        /// <summary>
        /// Reads a header or footer amount label by its automation id.
        /// </summary>
        static string Amount(AppRun run, string automationId) => ((Label)Projects.ProjectOverviewTests.InHeaderOrFooter(run, automationId)).Text;

        [Fact]
        public async Task LinesTotalFilesAndPhotosShowWithTheCurrencyOrSizeAndEachRowOpensWhatItShows()
        {
            using var run = new AppRun(data =>
            {
                data["projects"][0]["CurrencySymbol"] = "£";
                WithAPaidOrder(data);
                // Attaches one file and one photo to order 1 at 2048 KB each, which reads as 2.00
                // MB.
                foreach (var (id, name, photo) in new[] { (60, "quote.pdf", false), (61, "panel.jpg", true) })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 1, FileAssociationType = "PurchaseOrder", UserOId = 1, FileAttachmentName = name,
                        FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = photo, SizeKB = 2048, UploadDate = "2026-12-02T09:00:00" }));
            });
            var orders = await ListAsync(run, 3);
            await DetailsAsync(run, orders, 3);
            var list = run.CurrentPage.Descendants().OfType<ListView>().First();
            // Order 3 has no media of its own, so its list ends with the total and the two
            // empty-state rows.
            await AppRun.Until(() => Shown(list).EndsWith("|Total £4,600.00|No files attached|No photos attached"), "An order without files: " + Shown(list));
            Assert.Equal(("£1,500.00", "£500.00"), (Amount(run, "paidOrCreditUsedAmountDisplay"), Amount(run, "unPaidOrRemainingAmountDisplay")));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrdersPage>();

            await DetailsAsync(run, orders, 1);
            list = run.CurrentPage.Descendants().OfType<ListView>().First();
            // Order 1's lines are 3,400 + 1,200 = £4,600.00, followed by the file and the photo,
            // each 2048 KB shown as 2.00 MB.
            await AppRun.Until(() => Shown(list) == "Rough-in labor £3,400.00|Wire and boxes £1,200.00|Total £4,600.00|quote.pdf 2.00 MB|panel.jpg 2.00 MB", "The lines, the total, the file and the photo: " + Shown(list));
            // Billed and unbilled add up to the total: 2,000 + 2,600 = 4,600.
            Assert.Equal(("£2,000.00", "£2,600.00"), (Amount(run, "billedAmountDisplay"), Amount(run, "unBilledAmountDisplay")));
            // Matching the text plus a space keeps one row name from matching a longer name that
            // starts the same way.
            View Row(string text) => Rows.Of(list).First(r => Text(r).StartsWith(text + " "));
            // Recorded downloads are cleared so only the tap that follows can satisfy the wait.
            global::Android.App.DownloadManager.Enqueued.Clear();
            Rows.Tap(Row("quote.pdf"));
            await AppRun.Until(() => global::Android.App.DownloadManager.Enqueued.Any(r => r.DestinationSubPath == "quote.pdf"), "The file's download");

            Rows.Tap(Row("Rough-in labor"));
            var line = await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>();
            var total = (DefaultOneRowDisplay)run.Find("totalDisplay");
            // The line's total is first awaited on the view model, then checked as shown in the
            // total row with the currency.
            await AppRun.Until(() => Open.Vm<ViewAddEditPurchaseOrderLineItemPageViewModel>(line).Total == 3400m, "The line's total");
            Assert.Equal("£3,400.00", total.DecorationText);
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrderDetailsPage>();
            Rows.Tap(Row("panel.jpg"));
            // Tapping the photo opens the image carousel rather than a download.
            await run.WaitForPageAsync<SyreRa.UI.Pages.DeadEnds.ImagesCarouselPage>();
        }

        [Fact]
        public async Task DetailsOfEachOrderShowItsBillsAndPayments()
        {
            using var run = new AppRun(data =>
            {
                WithAPaidOrder(data);
                // The first seeded order (id 1) becomes one the partner accepted; the second (id
                // 2) one that was declined.
                var accepted = (JObject)data["purchaseOrders"][0];
                (accepted["PurchaseOrderStatusType"], accepted["AcceptedByUserType"], accepted["ApprovedDate"]) = ("Accepted", "Partner", "2026-11-20T00:00:00");
                var declined = (JObject)data["purchaseOrders"][1];
                (declined["PurchaseOrderStatusType"], declined["IssuedTo"], declined["DeclinedDate"]) = ("Declined", "Ace Electric", "2026-12-12T00:00:00");
            });
            var list = await ListAsync(run, 3);

            var details = await DetailsAsync(run, list, 1);
            Assert.Contains("Electrical rough-in", details.PurchaseOrderTitle);
            // The order its trade partner accepted reads the partner and the date.
            var acceptance = ((Layout<View>)((View)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "acceptPurchaseOrderAction")).Parent).Children.OfType<DefaultTwoRowDisplay>().Single();
            // The acceptance row sits beside the Accept button and reads the partner and the
            // accepted date as weekday, month, day and year.
            await AppRun.Until(() => AppRun.Shows(acceptance) && Text(acceptance) == "Ace Electric Fri, Nov 20 2026", "The acceptance row: " + Text(acceptance));
            // The bills page lists order 1's single bill.
            var bills = Open.Vm<PurchaseOrderBillsPageViewModel>(await Open.TapAsync<PurchaseOrderBillsPage>(run, details.NavigateToPurchaseOrderBills));
            Assert.True(await Open.WaitAsync(() => bills.BillsDisplayList.Count == 1));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrderDetailsPage>();
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrdersPage>();

            details = await DetailsAsync(run, list, 3);
            Assert.Contains("Panel upgrade", details.PurchaseOrderTitle);
            // The payment added by WithAPaidOrder is the one listed for order 3.
            var payments = Open.Vm<PurchaseOrderPaymentsAndCreditsPageViewModel>(await Open.TapAsync<PurchaseOrderPaymentsAndCreditsPage>(run, details.NavigateToPurchaseOrderPayments));
            Assert.True(await Open.WaitAsync(() => payments.PaymentsOrCreditsDisplayList.Count == 1));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrderDetailsPage>();

            // A declined order shows its Declined row with the date, and offers neither Accept nor Void.
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrdersPage>();
            // The declined state already shows on the list row, before the order is opened.
            Assert.Equal("Declined", list.PurchaseOrdersDisplayList.SelectMany(g => g).First(p => p.ItemId == 2).ThirdLabelText);
            await DetailsAsync(run, list, 2);
            var accept = (View)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "acceptPurchaseOrderAction");
            var row = ((Layout<View>)accept.Parent).Children.OfType<DefaultTwoRowDisplay>().Single();
            await AppRun.Until(() => AppRun.Shows(row) && Text(row) == "Ace Electric Declined Sat, Dec 12 2026", "The Declined row: " + Text(row));
            // Both actions are still found, but neither may be showing.
            Assert.False(AppRun.Shows(accept) || AppRun.Shows(Projects.ProjectOverviewTests.InHeaderOrFooter(run, "voidPurchaseOrderAction")));
        }

        /// <summary>
        /// Taps the order's Accept or Void once it is enabled, confirms the dialog and waits until
        /// the order reads as given.
        /// </summary>
        static async Task ChangeStatusAsync(AppRun run, string action, string status, string acceptance)
        {
            // The button is looked up once, before the delay, and then polled for visibility and
            // enablement.
            var button = (Button)Projects.ProjectOverviewTests.InHeaderOrFooter(run, action);
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue(true);
            // The page reloads after the change only once its last load is a second old, as it is
            // by the time a user has read the order.
            await Task.Delay(1100);
            await AppRun.Until(() => AppRun.TapIf(() => AppRun.Shows(button) && button.IsEnabled, () => ((IButtonController)button).SendClicked()), "The tap on " + action);
            await StatusReadsAsync(run, status, acceptance);
        }

        /// <summary>
        /// Waits until the order reads the status and the acceptance row (null: hidden). The header's
        /// status label is the one the page names purchaseOrderIssuedToDisplay.
        /// </summary>
        static async Task StatusReadsAsync(AppRun run, string status, string acceptance)
        {
            var label = (Label)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "purchaseOrderIssuedToDisplay");
            var row = ((Layout<View>)((View)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "acceptPurchaseOrderAction")).Parent).Children.OfType<DefaultTwoRowDisplay>().Single();
            // With the row hidden the null adds nothing, so a null acceptance expects only
            // "Voided: "; a visible row reads primary|secondary|decoration.
            string Reads() => $"{label.Text}: " + (AppRun.Shows(row) ? $"{row.PrimaryText}|{row.SecondaryText}|{row.DecorationText}" : null);
            Assert.True(await Open.WaitAsync(() => Reads() == $"{status}: {acceptance}"), "The status and acceptance: " + Reads() + "; shown: " + string.Join("|", Open.Shown));
        }

        /// <summary>
        /// Invariant culture keeps English day and month names whatever the machine's culture,
        /// matching the rows' format, such as "Mon, Mar 02 2026".
        /// </summary>
        static string Today => System.DateTime.Today.ToString("ddd, MMM dd yyyy", System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public async Task APartnersAcceptanceReadsThePartnerAndTheDateForThePartnerAndTheContractor()
        {
            using var run = new AppRun();
            // Signed in as the partner, the list holds only the one order issued to them.
            var list = await ListAsync(run, 1, "ace@acepower.example", "wire-up");
            await DetailsAsync(run, list, 1);
            // A partner's own acceptance leaves the row's middle text empty.
            await ChangeStatusAsync(run, "acceptPurchaseOrderAction", "Accepted", $"Ace Electric||{Today}");

            await Communications.CommunicationsJobsTests.SignOutAsync(run);
            // Signing in again as the contractor shows both orders, and the acceptance reads the
            // same from that side.
            await DetailsAsync(run, await ListAsync(run, 2), 1);
            await StatusReadsAsync(run, "Accepted", $"Ace Electric||{Today}");
        }

        [Fact]
        public async Task TheContractorAcceptsAnOrderOnThePartnersBehalfAndVoidsAnother()
        {
            using var run = new AppRun(WithAPaidOrder);
            var list = await ListAsync(run, 3);
            await DetailsAsync(run, list, 1);
            // Accepting for the partner names the contractor user first and the partner in the
            // middle text.
            await ChangeStatusAsync(run, "acceptPurchaseOrderAction", "Accepted", $"Dana Reyes|on behalf of Ace Electric|{Today}");
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<PurchaseOrdersPage>();

            await DetailsAsync(run, list, 3);
            // A voided order hides the acceptance row, so null is expected.
            await ChangeStatusAsync(run, "voidPurchaseOrderAction", "Voided", null);
        }
    }
}
