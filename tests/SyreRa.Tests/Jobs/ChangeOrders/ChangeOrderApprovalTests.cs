/*
 * Checks approving and declining change orders from the details page onward. Approval passes from
 * details to the files page to the signature page: a file is ticked, a stroke is drawn, and the
 * pad's image reaches the server as base64; a blank pad approves nothing. A client run checks
 * amounts with currency and tax, the hidden memo, date rows and the file list, then approves one
 * order and declines a cloned second. A decline without a reason is refused with a message, and is
 * saved once a reason is given.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using SkiaSharp;
using SyreRa.Api;
using SyreRa.Api.Controllers;
using SyreRa.Core.Entities.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xunit;
using Microsoft.Extensions.DependencyInjection;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class ChangeOrderApprovalTests
    {
        /// <summary>
        /// Dana is asked to approve change order 1, which has one file to approve.
        /// </summary>
        static void DanaIsAskedToApprove(JObject data)
        {
            data["changeOrders"][0]["ApprovalList"] = JArray.FromObject(new[] { new { UserOId = 1, Status = "AwaitingApproval", UserDisplayName = "Dana Reyes" } });
            ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = 90, ProjectId = 10, AssociationId = 1, FileAssociationType = "ChangeOrder", UserOId = 1, FileAttachmentName = "skylight.pdf", FileAttachmentUrl = "files/90/skylight.pdf", UploadDate = "2026-12-09T09:00:00" }));
        }

        /// <summary>
        /// Signs in as user 1 and opens the details of the change order with the given id from
        /// project 10's list.
        /// </summary>
        static async Task<ChangeOrderDetailsPageViewModel> OpenChangeOrderAsync(AppRun run, int id)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            return Open.Vm<ChangeOrderDetailsPageViewModel>(await Open.TapAsync<ChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == id)));
        }

        /// <summary>
        /// Returns null when no stored change order has that id.
        /// </summary>
        static JObject Stored(AppRun run, int id) => run.Server.Services.GetRequiredService<Store>().Find("changeOrders", "ChangeOrderOId", id);

        [Fact]
        public async Task TheSignatureDrawnOnThePadIsSentAsTheImageAndABlankPadApprovesNothing()
        {
            using var run = new AppRun(DanaIsAskedToApprove);
            var details = await OpenChangeOrderAsync(run, 1);
            Assert.True(details.CanUserApproveOrDeclineChangeOrder);

            var files = Open.Vm<ChangeOrderApprovalFilesPageViewModel>(await Open.TapAsync<ChangeOrderApprovalFilesPage>(run, details.NavigateToChangeOrderApprovalsPage));
            files.ToggleFileSelectionForApproval.Execute(files.ApprovalsMediaDisplayList.Single());
            var signaturePage = await Open.TapAsync<ChangeOrderApprovalSignaturePage>(run, files.NavigateToApprovalSignaturePage);
            var signature = Open.Vm<ChangeOrderApprovalSignaturePageViewModel>(signaturePage);

            // Approving with an empty pad must leave the stored status untouched. The fixed delay
            // gives any request time to land before the check.
            signature.ApproveChangeOrder.Execute(null);
            await Task.Delay(500);
            Assert.Equal("AwaitingApproval", (string)Stored(run, 1)["ChangeOrderStatus"]);

            var pad = signaturePage.Descendants().OfType<SignaturePadView>().Distinct().Single();
            pad.AddStroke(new[] { new Point(10, 10), new Point(60, 40), new Point(110, 10) });
            // The drawn stroke fills the approve action's toolbar text, which the second execute
            // waits on.
            Assert.True(await Open.WaitAsync(() => signature.ApproveToolbarText != string.Empty));
            signature.ApproveChangeOrder.Execute(null);

            details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            Assert.True(await Open.WaitAsync(() => (int)Stored(run, 1)["ChangeOrderStatus"] == 1));
            // The stored signature is base64 image data, decoded back into a bitmap to measure it.
            using var image = SKBitmap.Decode(Convert.FromBase64String((string)Stored(run, 1)["SignatureFileContent"]));
            // The stroke spans x 10 to 110 and y 10 to 40, which is 100 by 30. The ranges allow a
            // few extra pixels around the ink.
            Assert.InRange(image.Width, 100, 106);
            Assert.InRange(image.Height, 30, 36);
            Assert.False(await Open.WaitAsync(() => !details.CanUserApproveOrDeclineChangeOrder) == false);
        }

        [Fact]
        public async Task TheClientOpensHerChangeOrdersWithTheirAmountsAndFilesApprovesOneDeclinesAnotherAndNeverSeesTheMemo()
        {
            using var run = new AppRun(data =>
            {
                data["projects"][0]["CurrencySymbol"] = "£";
                var skylight = (JObject)data["changeOrders"][0];
                // The approval request goes to user 3, who signs in below. The memo is set so the
                // checks can show it never reaches that user.
                skylight["ApprovalList"] = JArray.FromObject(new[] { new { UserOId = 3, Status = "AwaitingApproval", UserDisplayName = "Lee Park" } });
                skylight["InternalMemo"] = "Margin 18%";
                // An allowance of 300 on the first line and a tax rate of 10 drive the amounts
                // checked below.
                skylight["ChangeOrderLineItemList"][0]["Allowance"] = 300;
                skylight["TaxRate"] = 10;
                skylight["PayPalLink"] = "https://pay.example/co/1";
                // The deep clone carries every change above into order 4, which then differs only
                // in id, name and dates.
                var gutters = (JObject)skylight.DeepClone();
                gutters["ChangeOrderOId"] = 4;
                gutters["Name"] = "Change Order #4 - Gutters";
                gutters["ContractDate"] = "2026-06-01T00:00:00";
                gutters["PriorCompletionDate"] = "2027-05-28T00:00:00";
                gutters["NewCompletionDate"] = "2027-06-04T00:00:00";
                ((JArray)data["changeOrders"]).Add(gutters);
                ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = 90, ProjectId = 10, AssociationId = 1, FileAssociationType = "ChangeOrder", UserOId = 1, ClientUserFileVisibilityType = "On", FileAttachmentName = "skylight.pdf", FileAttachmentUrl = "files/90/skylight.pdf", UploadDate = "2026-12-09T09:00:00" }));
            });
            await run.SignInAsync<MainTabPage>("lee.client@mail.example", "our-house");
            // Her only project opens on its own.
            await run.WaitForPageAsync<SyreRa.UI.Pages.MainTabs.Projects.ProjectOverviewPage>();
            var list = (await Open.ChangeOrderListAsync(run, 10)).Descendants().OfType<ListView>().First();
            DefaultTwoRowDisplay Row(string name) => Rows.Of(list).Cast<DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == name);
            await AppRun.Until(() => Row("Change Order #1 - Skylight") != null, "The skylight row");
            // The listed total is the subtotal plus tax: 10 percent of 2,450 is 245, giving 2,695.
            Assert.Equal("£2,695.00", Row("Change Order #1 - Skylight").DecorationText);

            Rows.Tap(Row("Change Order #1 - Skylight"));
            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            await AppRun.Until(() => details.CanUserApproveOrDeclineChangeOrder, "The approval request");
            Assert.Equal(2695m, details.DisplayModel.ChangeOrderTotalAmount);
            // Line items sit in the list header as three-row displays, found by their first label;
            // the amount is in the chevron text.
            string Line(string name) => run.CurrentPage.Descendants().OfType<ListView>().First().HeaderElement.Descendants().OfType<DefaultThreeRowDisplay>().FirstOrDefault(r => r.FirstLabelText == name)?.ChevronText;
            await AppRun.Until(() => Line("Skylight unit") == "£1,550.00" && Line("Install labor") == "£900.00", "The lines with their amounts");
            string Amount(string id) => ((Label)Projects.ProjectOverviewTests.InHeaderOrFooter(run, id)).Text;
            // The line amounts 1,550 and 900 add up to the 2,450 subtotal.
            Assert.Equal(("£2,450.00", "£2,695.00"), (Amount("changeOrderSubtotalDisplay"), Amount("changeOrderTotalDisplay")));
            bool Shown(string action) => AppRun.Shows(Projects.ProjectOverviewTests.InHeaderOrFooter(run, action));
            await AppRun.Until(() => Shown("changeOrderApprovalsAction") && Shown("declineChangeOrderAction"), "Approvals and Decline");
            // The order awaiting her approval offers its PayPal link; it holds no dates, so its date rows are blank.
            Assert.True(Shown("payPalPaymentAction"));
            Assert.Equal(("", "", ""), (Amount("contractDateDisplay"), Amount("priorCompletionDateDisplay"), Amount("newCompletionDateDisplay")));
            Assert.Equal("skylight.pdf", details.FileAttachmentDisplayList.Single().PrimaryText);
            // The memo stored on the order must stay hidden and empty for this user.
            Assert.Equal((false, ""), (details.DisplayModel.IsMemoNotesVisible, details.DisplayModel.MemoNotes));
            var files = Open.Vm<ChangeOrderApprovalFilesPageViewModel>(await Open.TapAsync<ChangeOrderApprovalFilesPage>(run, details.NavigateToChangeOrderApprovalsPage));
            // The one listed file is ticked before the signature page is opened.
            files.ToggleFileSelectionForApproval.Execute(files.ApprovalsMediaDisplayList.Single());
            var signaturePage = await Open.TapAsync<ChangeOrderApprovalSignaturePage>(run, files.NavigateToApprovalSignaturePage);
            var signature = Open.Vm<ChangeOrderApprovalSignaturePageViewModel>(signaturePage);
            signaturePage.Descendants().OfType<SignaturePadView>().First().AddStroke(new[] { new Point(10, 10), new Point(60, 40), new Point(110, 10) });
            await AppRun.Until(() => signature.ApproveToolbarText != string.Empty, "The approve action");
            // TapWhenEnabledAsync waits until the command can execute before running it.
            await AppRun.TapWhenEnabledAsync(signature.ApproveChangeOrder);
            await run.WaitForPageAsync<ChangeOrderDetailsPage>();
            await AppRun.Until(() => ChangeOrdersController.Status(Stored(run, 1)) == ChangeOrderStatusType.Approved, "The approval");
            // Once the order is approved, the details page drops both the approvals and the
            // decline actions.
            await AppRun.Until(() => !Shown("changeOrderApprovalsAction") && !Shown("declineChangeOrderAction"), "The approved change order without Approvals and Decline");

            // Back returns to the list, whose rows are read again to open order 4.
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<ChangeOrderListPage>();
            Rows.Tap(Row("Change Order #4 - Gutters"));
            details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            await AppRun.Until(() => details.CanUserApproveOrDeclineChangeOrder, "The second approval request");
            // The gutters order holds its dates, and its date rows show them.
            Assert.Equal(("Mon, Jun 01 2026", "Fri, May 28 2027", "Fri, Jun 04 2027"), (Amount("contractDateDisplay"), Amount("priorCompletionDateDisplay"), Amount("newCompletionDateDisplay")));
            // The decline goes through its own reason page. The reason is set on the view model
            // before the command runs.
            var decline = Open.Vm<ChangeOrderDeclineReasonPageViewModel>(await Open.TapAsync<ChangeOrderDeclineReasonPage>(run, details.DeclineChangeOrder));
            decline.DeclineReason = "Not this year";
            await AppRun.TapWhenEnabledAsync(decline.DeclineChangeOrder);
            await AppRun.Until(() => ChangeOrdersController.Status(Stored(run, 4)) == ChangeOrderStatusType.Declined, "The decline");
        }

        [Fact]
        public async Task ADeclineNeedsAReason()
        {
            using var run = new AppRun(DanaIsAskedToApprove);
            var details = await OpenChangeOrderAsync(run, 1);
            var decline = Open.Vm<ChangeOrderDeclineReasonPageViewModel>(await Open.TapAsync<ChangeOrderDeclineReasonPage>(run, details.DeclineChangeOrder));

            // With no reason given, the decline is refused with a message and the stored status
            // stays unchanged.
            decline.DeclineChangeOrder.Execute(null);
            Assert.True(await Open.WaitAsync(() => Open.Shown.Any(s => s.EndsWith("Please enter a reason for declining."))));
            Assert.Equal("AwaitingApproval", (string)Stored(run, 1)["ChangeOrderStatus"]);

            decline.DeclineReason = "Too costly";
            decline.DeclineChangeOrder.Execute(null);

            await run.WaitForPageAsync<ChangeOrderDetailsPage>();
            // Once a reason is given, the stored status becomes 4 and the reason is recorded on
            // the last approval entry.
            Assert.True(await Open.WaitAsync(() => (int?)Stored(run, 1)["ChangeOrderStatus"] == 4));
            Assert.Equal("Too costly", (string)Stored(run, 1)["ApprovalList"].Last()["Reason"]);
        }
    }
}
