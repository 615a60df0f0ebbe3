/*
 * Approves a change order through its files page, acting on rendered controls. The fixture gives
 * user 1 a pending approval on order 1 with two attached files. The test ticks every file row,
 * opens the signature page from the toolbar, draws a stroke, and approves. Taps and toolbar
 * activations run on the main thread, and each toolbar item is awaited before it is activated. The
 * test ends by polling the status held in the server's Store.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using SyreRa.Api;
using SyreRa.Components.Layouts;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class ApprovalFilesRowsTests
    {
        /// <summary>
        /// Dana is asked to approve change order 1, which has two files to accept.
        /// </summary>
        static void TwoFilesToApprove(JObject data)
        {
            data["changeOrders"][0]["ApprovalList"] = JArray.FromObject(new[] { new { UserOId = 1, Status = "AwaitingApproval", UserDisplayName = "Dana Reyes" } });
            foreach (var (id, name) in new[] { (90, "skylight.pdf"), (91, "skylight-detail.pdf") })
                ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 1, FileAssociationType = "ChangeOrder", UserOId = 1, FileAttachmentName = name, FileAttachmentUrl = $"files/{id}/{name}", UploadDate = "2026-12-09T09:00:00" }));
        }

        /// <summary>
        /// Single throws if the item is absent or repeated, so callers wait for the toolbar item to
        /// appear before calling this.
        /// </summary>
        static void Activate(Page page, string automationId) => AppRun.OnMain(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.AutomationId == automationId)).Activate());

        [Fact]
        public async Task TheFilesListedAreTickedThenTheSignatureApprovesTheChangeOrder()
        {
            using var run = new AppRun(TwoFilesToApprove);
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await Open.TapAsync<ChangeOrderDetailsPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 1)));
            var filesPage = await Open.TapAsync<ChangeOrderApprovalFilesPage>(run, details.NavigateToChangeOrderApprovalsPage);

            var files = (DynamicStackLayout)run.Find("allFilesAndPhotosList");
            // Rows render after the page loads, so the count is polled. Distinct drops rows
            // reached twice through the tree.
            Assert.True(await Open.WaitAsync(() => files.Descendants().OfType<DefaultTwoRowDisplay>().Distinct().Count() == 2));
            Assert.Equal(new[] { "skylight-detail.pdf", "skylight.pdf" }, files.Descendants().OfType<DefaultTwoRowDisplay>().Distinct().Select(r => r.PrimaryText).OrderBy(n => n));
            // ToList fixes the set of buttons before any tap runs on the main thread.
            foreach (var tick in files.Descendants().OfType<Button>().Distinct().ToList())
                AppRun.OnMain(() => ((IButtonController)tick).SendClicked());
            // The test waits for the signature action to appear after the ticks rather than
            // assuming it is already there.
            Assert.True(await Open.WaitAsync(() => filesPage.ToolbarItems.Any(t => t.AutomationId == "navigateToApprovalSignatureAction")));
            Activate(filesPage, "navigateToApprovalSignatureAction");

            var signaturePage = await run.WaitForPageAsync<ChangeOrderApprovalSignaturePage>();
            // The three-point stroke gives the pad content; the approve action is awaited only
            // after it is drawn.
            signaturePage.Descendants().OfType<SignaturePadView>().Distinct().Single().AddStroke(new[] { new Point(10, 10), new Point(60, 40), new Point(110, 10) });
            Assert.True(await Open.WaitAsync(() => signaturePage.ToolbarItems.Any(t => t.AutomationId == "approveChangeOrderAction")));
            Activate(signaturePage, "approveChangeOrderAction");

            await run.WaitForPageAsync<ChangeOrderDetailsPage>();
            // The approval reaches the server asynchronously, so the stored status is polled until
            // it reads 1.
            Assert.True(await Open.WaitAsync(() => (int)run.Server.Services.GetRequiredService<Store>().Find("changeOrders", "ChangeOrderOId", 1)["ChangeOrderStatus"] == 1));
        }
    }
}
