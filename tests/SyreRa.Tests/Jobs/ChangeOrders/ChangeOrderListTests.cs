/*
 * Drives the change-order screens of project 10 against the seeded sample: the list and its status
 * filter, one change order's details (totals, dates, attachments, voided approval), one line item,
 * and the narrower pages a client and a user without financial rights get. Each test builds its
 * own AppRun, can edit the sample JSON in a callback before the app reads it, signs in, and opens
 * the list. It then moves on by running view-model commands with a row or by tapping views. Pages
 * fill in asynchronously, so every check of loaded content goes through AppRun.Until or
 * Open.WaitAsync. The Jobs collection keeps these tests from running in parallel with the other
 * classes in it.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.Shared;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class ChangeOrderListTests
    {
        [Fact]
        public async Task TheListOpensEachChangeOrdersDetailsAndItsLineItems()
        {
            // The callback attaches a PDF and a photo to change order 1 and gives it tax, memo and
            // schedule fields. It gives change order 2 a draft invoice number and a voided
            // approval, and switches the project's currency symbol to pounds.
            using var run = new AppRun(data =>
            {
                // Both files are 2048 KB, which the rows later show as 2.00 MB (2048 / 1024);
                // AssociationId 1 with type ChangeOrder is what puts them on change order 1's
                // details page.
                foreach (var (id, name, photo) in new[] { (90, "skylight.pdf", false), (91, "skylight-site.jpg", true) })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 1, FileAssociationType = "ChangeOrder", UserOId = 1, FileAttachmentName = name, FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = photo, SizeKB = 2048, UploadDate = "2026-12-09T09:00:00" }));
                // Change order 2 is already approved in the sample, so with this invoice number
                // its row's second label reads "Approved (Draft invoice 7)".
                data["changeOrders"][1]["InvoiceNumberInfo"] = "7";
                data["projects"][0]["CurrencySymbol"] = "£";
                ((JObject)data["changeOrders"][0]).Merge(JObject.FromObject(new { TaxName = "Sales tax", TaxRate = 8, InternalMemo = "Crane booked", ContractDate = "2026-12-01", PriorCompletionDate = "2027-05-28", NewCompletionDate = "2027-06-04", EffectOnCompletion = "One more week" }));
                ((JArray)data["changeOrders"][1]["ApprovalList"]).Add(JObject.FromObject(new { ActionDate = "2026-11-03T10:00:00", Status = "Voided", Name = "Dana Reyes", UserOId = 1 }));
            });
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            // ChangeOrderList is a list of groups; SelectMany flattens it so the three sample
            // change orders can be counted and picked by ItemId.
            var rows = list.ChangeOrderList.SelectMany(g => g).ToList();
            Assert.Equal(3, rows.Count);
            Assert.Equal("Approved (Draft invoice 7)", rows.Single(r => r.ItemId == 2).SecondLabelText);

            // Change order 1 opens the read-only details page, whereas draft 3 opens the editor in
            // the other tests.
            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await Open.TapAsync<ChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, rows.First(r => r.ItemId == 1)));
            Assert.Equal("Change Order #1 - Skylight", details.DisplayModel.Name);
            // The totals, dates and notes sit in the details list's header, reached through the
            // parent of the label with AutomationId changeOrderNameDisplay.
            var header = Projects.ProjectOverviewTests.InHeaderOrFooter(run, "changeOrderNameDisplay").Parent;
            // Shown joins the text of every visible label under that header with "|", so a run of
            // neighbouring labels can be matched as one substring; a visible empty label shows up
            // as "||".
            string Shown() => string.Join("|", header.Descendants().OfType<Label>().Where(AppRun.Shows).Select(l => l.Text));
            // Worked totals: subtotal £2,750.00 at 8% tax gives £220.00, so this change order
            // totals £2,970.00; adding £640.00 from the other approved change orders gives
            // £3,610.00. The wait is needed because the totals arrive after the page appears.
            await AppRun.Until(() => Shown().Contains("|Subtotal|£2,750.00|Sales tax|Extra charge (8.0%)|£220.00|Total from this Change Order|£2,970.00|Other approved Change Orders|£640.00|Total from all Change Orders|£3,610.00|"), "The totals");
            // The merged contract, prior and new completion dates are shown as weekday, month, day
            // and year. They are followed by the effect-on-completion note and the internal memo,
            // which this contractor user may see.
            Assert.Contains("|CHANGE ORDER TOTALS|||Tue, Dec 01 2026|Fri, May 28 2027|Fri, Jun 04 2027|One more week|Crane booked|", Shown());
            var files = (Layout<View>)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "fileAndPhotoAttachmentList");
            // The attachment rows are built after loading, so the test waits for both before
            // reading them.
            await AppRun.Until(() => files.Children.Count == 2, "The change order's file and photo");
            DefaultTwoRowDisplay File(string name) => files.Children.OfType<DefaultTwoRowDisplay>().Single(r => r.PrimaryText == name);
            // Both rows show 2.00 MB, derived from SizeKB 2048 in the seeded files.
            Assert.Equal(("2.00 MB", "2.00 MB"), (File("skylight.pdf").DecorationText, File("skylight-site.jpg").DecorationText));
            // Change order 1 has no voided approval, so its voided-approval row stays hidden.
            Assert.False(AppRun.Shows(Projects.ProjectOverviewTests.InHeaderOrFooter(run, "voidedChangeOrderDisplay")));
            var downloads = global::Android.App.DownloadManager.Enqueued;
            // Enqueued collects the download requests the app makes; clearing it first means only
            // the request from the tap below can match.
            downloads.Clear();
            // A non-photo attachment opens by being downloaded under its own file name.
            Rows.Tap(File("skylight.pdf"));
            await AppRun.Until(() => downloads.Any(d => d.DestinationSubPath == "skylight.pdf"), "The file opened");
            // A photo attachment opens the image carousel instead of a download.
            Rows.Tap(File("skylight-site.jpg"));
            await run.WaitForPageAsync<ImagesCarouselPage>();
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<ChangeOrderDetailsPage>();
            // The line item is found by its first label; its client price of 900 is then read from
            // the line-item page's model.
            var line = details.DisplayModel.ChangeOrderLineItemList.First(l => l.FirstLabelText == "Install labor");
            var lineItem = Open.Vm<ChangeOrderLineItemDetailsPageViewModel>(await Open.TapAsync<ChangeOrderLineItemDetailsPage>(run, details.NavigateToChangeOrderLineItemDetailsPage, line));
            Assert.Equal(900m, lineItem.ClientPriceOrRevisedBudget);

            // Two back presses leave the line item page and then the details page; the list's
            // model is taken again from the page that reappears.
            run.Activity.OnBackPressed();
            run.Activity.OnBackPressed();
            list = Open.Vm<ChangeOrderListPageViewModel>(await run.WaitForPageAsync<ChangeOrderListPage>());
            details = Open.Vm<ChangeOrderDetailsPageViewModel>(await Open.TapAsync<ChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 2)));
            Assert.Equal("Change Order #2 - Outlets", details.DisplayModel.Name);
            var voided = (DefaultTwoRowDisplay)Projects.ProjectOverviewTests.InHeaderOrFooter(run, "voidedChangeOrderDisplay");
            // Change order 2 carries the voided approval added in setup, so its voided row shows
            // once loaded, with the approver's name as primary text.
            await AppRun.Until(() => AppRun.Shows(voided) && voided.PrimaryText == "Dana Reyes", "The voided approval's row");

            await Communications.CommunicationsJobsTests.SignOutAsync(run);
            // The client's sign-in lands on the project overview, not on the main tabs, so that
            // page type is awaited.
            await run.SignInAsync<SyreRa.UI.Pages.MainTabs.Projects.ProjectOverviewPage>("lee.client@mail.example", "our-house");
            list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            details = Open.Vm<ChangeOrderDetailsPageViewModel>(await Open.TapAsync<ChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 1)));
            // The client sees the change order's effect-on-completion note once the details load.
            await AppRun.Until(() => details.DisplayModel.EffectOnCompletionNotes == "One more week", "The client's change order");
            // The internal memo row stays hidden from the client.
            Assert.False(AppRun.Shows(Projects.ProjectOverviewTests.InHeaderOrFooter(run, "memoNotesDisplay")));
        }

        [Fact]
        public async Task TheListKeepsItsCurrencyAndStatusFilterAfterADraftsApproversPickerIsOpened()
        {
            // A fourth change order, voided and with empty line-item and approval lists, gives the
            // declined-or-voided filter something to show.
            using var run = new AppRun(data => ((JArray)data["changeOrders"]).Add(JObject.FromObject(new { ChangeOrderOId = 4, ProjectId = 10, Name = "Change Order #4 - Shed", ChangeOrderStatus = "Voided", DocumentDate = "2026-10-01T00:00:00", ChangeOrderLineItemList = new object[0], ApprovalList = new object[0] })));
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // As the device stores it when its offline-storage toggle is on.
            Autofac.ResolutionExtensions.Resolve<SyreRa.Core.Entities.Interfaces.Data.IPersistedDataWrapper>(SyreRa.Core.Initializers.CoreInitializer.Container).PersistObject("IsOfflineStorageEnabled", true);
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            Assert.True(await Open.WaitAsync(() => list.ChangeOrderList.Any()));
            // Change order 3 is a draft, so its row opens the editor rather than the details page.
            var editor = Open.Vm<AddEditChangeOrderPageViewModel>(await Open.TapAsync<AddEditChangeOrderPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3)));
            // The editor's name must be loaded before the approvals action is tapped.
            Assert.True(await Open.WaitAsync(() => !string.IsNullOrEmpty(editor.DisplayModel.Name)));
            // selectApprovalsAction opens the multi-select list of approvers; leaving it with back
            // and then cancelling the editor must leave the list below as it was.
            run.Tap("selectApprovalsAction");
            await run.WaitForPageAsync<SyreRa.UI.Pages.Shared.DefaultOneRowMultiSelectableItemsListPage>();
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            run.Tap("cancelSaveAction");

            await run.WaitForPageAsync<ChangeOrderListPage>();
            // The one-second pause lets any reload the list starts on reappearing finish before
            // its state is read.
            await Task.Delay(1000);
            // The currency stays "$" (only the other test set pounds, in its own data) and all
            // four change orders are still listed after the picker detour and the cancel.
            Assert.Equal(("$", 4), (list.ProjectCurrencySymbol, list.ChangeOrderList.SelectMany(g => g).Count()));
            Assert.NotEmpty(list.CStatusTypes);

            // The Pending filter, named as the status it stands for, keeps the order awaiting approval.
            int pending = list.CStatusTypes.FindIndex(s => s.TypeId == (int)ChangeOrderStatusType.Pending);
            Assert.Equal("Awaiting approval", list.CStatusTypes[pending].Description);
            list.NavigateToFilterPage.Execute(null);
            await run.WaitForPageAsync<DefaultFilterPage>();
            // The filter page's row is tapped at the same index the filter has in CStatusTypes,
            // which relies on the filter page listing them in that order; the tap is raised on the
            // main thread.
            AppRun.OnMain(() => ((ListView)run.Find("filterItemsDisplayList")).NotifyRowTapped(pending));
            await run.WaitForPageAsync<ChangeOrderListPage>();
            // Only change order 1 is awaiting approval.
            Assert.True(await Open.WaitAsync(() => list.ChangeOrderList.SelectMany(g => g).Select(r => r.ItemId).SequenceEqual(new[] { 1 })));

            // The Declined or voided filter lists the voided order, under its group's header.
            int declinedOrVoided = list.CStatusTypes.FindIndex(s => s.TypeId == (int)ChangeOrderStatusType.HasBeenDeclinedOrVoid);
            list.NavigateToFilterPage.Execute(null);
            await run.WaitForPageAsync<DefaultFilterPage>();
            AppRun.OnMain(() => ((ListView)run.Find("filterItemsDisplayList")).NotifyRowTapped(declinedOrVoided));
            await run.WaitForPageAsync<ChangeOrderListPage>();
            // Only the added change order 4 is declined or voided.
            Assert.True(await Open.WaitAsync(() => list.ChangeOrderList.SelectMany(g => g).Select(r => r.ItemId).SequenceEqual(new[] { 4 })));
            // One group remains, and its Key is the header text shown above it.
            Assert.Equal("DECLINED AND VOIDED", list.ChangeOrderList.Single().Key);
        }

        [Fact]
        public async Task AUserWhoCannotSeeFinancialsGetsTheDetailsWithoutPrices()
        {
            // No data edits: the user signed in below is the sample's user without the right to
            // see financials.
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("sam@harborline.example", "field-day");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));

            // For this user the row leads to NoViewFinancialUserChangeOrderDetailsPage instead of
            // the regular details page.
            var details = Open.Vm<NoViewFinancialUserChangeOrderDetailsPageViewModel>(await Open.TapAsync<NoViewFinancialUserChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 1)));

            // Name stays null until the details load, so the test waits for it before comparing.
            Assert.True(await Open.WaitAsync(() => details.DisplayModel.Name != null));
            Assert.Equal("Change Order #1 - Skylight", details.DisplayModel.Name);
            // The change order total reads 0 for this user, so no price reaches its model.
            Assert.Equal(0m, details.DisplayModel.ChangeOrderTotalAmount);
        }
    }
}
