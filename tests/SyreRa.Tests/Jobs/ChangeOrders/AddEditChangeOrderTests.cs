/*
 * Runs the change-order editor end to end against the in-process server. It covers creating an
 * order and releasing it to chosen approvers, editing a draft's lines and media, deleting it,
 * adding a tax or extra charge, and the validation messages. Helpers sign in and open project 10's
 * list, open the editor through a list command and wait for it to load, and pick approvers on the
 * multi-select page before returning. Each outcome is checked both on screen and in the server's
 * Store, read through Stored.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.Shared;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using SyreRa.Components.RowDisplays;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class AddEditChangeOrderTests
    {
        /// <summary>
        /// Signs in and returns the change-order list view model for project 10. Every test in this
        /// class starts here.
        /// </summary>
        static async Task<ChangeOrderListPageViewModel> ListAsync(AppRun run)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            return Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
        }

        static async Task<AddEditChangeOrderPageViewModel> EditorAsync(AppRun run, System.Windows.Input.ICommand command, object parameter = null)
        {
            // The wait needs both a finished load and a non-empty name before callers read
            // DisplayModel.
            var editor = Open.Vm<AddEditChangeOrderPageViewModel>(await Open.TapAsync<AddEditChangeOrderPage>(run, command, parameter));
            Assert.True(await Open.WaitAsync(() => editor.LoadCompleted && !string.IsNullOrEmpty(editor.DisplayModel.Name)));
            return editor;
        }

        static async Task PickApproversAsync(AppRun run, AddEditChangeOrderPageViewModel editor, params int[] userIds)
        {
            var picker = Open.Vm<DefaultOneRowMultiSelectableItemsListPageViewModel>(await Open.TapAsync<DefaultOneRowMultiSelectableItemsListPage>(run, editor.NavigateToSelectableApprovalsPage));
            Assert.True(await Open.WaitAsync(() => picker.DisplayList.Any()));
            // Items are flattened across all groups and selected by TypeId, so an id missing from
            // the list is simply skipped.
            foreach (var item in picker.DisplayList.SelectMany(g => g).Where(i => userIds.Contains(i.TypeId)))
                picker.HandleListItemSelected.Execute(item);
            picker.HandleDoneToolbarSelected.Execute(null);
            // Done pops back to the editor. Waiting for that page keeps the next step from acting
            // while the picker is still on top.
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
        }

        /// <summary>
        /// Returns null when no change order has that id; the deletion and validation checks rely
        /// on this.
        /// </summary>
        static JObject Stored(AppRun run, int id) => run.Server.Services.GetRequiredService<Store>().Find("changeOrders", "ChangeOrderOId", id);

        [Fact]
        public async Task ANewChangeOrderIsReleasedToItsApproversAndADraftIsEditedThenDeleted()
        {
            using var run = new AppRun(data =>
            {
                data["projects"][0]["CurrencySymbol"] = "£";
                // Stain is priced 300 with an allowance of 100, and Sealer 150 with none. The
                // editor shows each line net of its allowance, 200 and 150, for a total of 350.
                data["changeOrders"][2]["ChangeOrderLineItemList"] = JArray.FromObject(new[] { new { ChangeOrderLineItemId = 4, Name = "Stain", Category = "Finishes", Price = 300, Allowance = 100 }, new { ChangeOrderLineItemId = 5, Name = "Sealer", Category = "Finishes", Price = 150, Allowance = 0 } });
                // Two saved attachments on order 3, a document and a photo, each 2048 KB. That
                // size displays as 2.00 MB (2048 / 1024).
                foreach (var (id, name, photo) in new[] { (92, "deck-plan.pdf", false), (93, "deck.jpg", true) })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 3, FileAssociationType = "ChangeOrder", UserOId = 1, FileAttachmentName = name, FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = photo, SizeKB = 2048, UploadDate = "2026-12-12T09:00:00" }));
            });
            var list = await ListAsync(run);

            var editor = await EditorAsync(run, list.AddChangeOrder);
            // A new order takes the next number, 4, which is also the id read back through Stored
            // after release.
            Assert.Equal("Change Order #4", editor.DisplayModel.Name);
            // The approvers and the people to notify are grouped by the type each user arrives with.
            foreach (var (action, groups) in new[] { ("selectApprovalsAction", "CLIENTS: Lee Park|TEAM MEMBERS: Dana Reyes, Sam Okafor"),
                ("selectNotificationRecipientsAction", "CLIENTS: Lee Park|TEAM MEMBERS: Dana Reyes, Sam Okafor|TRADE PARTNERS: Ace Electric") })
            {
                await Rows.PickerGroupsReadAsync(run, action, groups);
                await run.WaitForPageAsync<AddEditChangeOrderPage>();
            }
            // Users 1 and 3 are picked; the stored ApprovalList checked below must hold exactly
            // these two ids.
            await PickApproversAsync(run, editor, 1, 3);
            editor.ReleaseChangeOrder.Execute(null);

            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            Assert.True(await Open.WaitAsync(() => details.CanUserApproveOrDeclineChangeOrder));
            Assert.Equal(2, (int)Stored(run, 4)["ChangeOrderStatus"]);
            Assert.Equal(new[] { 1, 3 }, Stored(run, 4)["ApprovalList"].Select(a => (int)a["UserOId"]).OrderBy(i => i));

            run.Activity.OnBackPressed();
            list = Open.Vm<ChangeOrderListPageViewModel>(await run.WaitForPageAsync<ChangeOrderListPage>());
            // Row 3 opens in the editor rather than the details page, since EditorAsync waits for
            // the editor.
            editor = await EditorAsync(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3));
            string Line(string name) => run.CurrentPage.Descendants().OfType<SyreRa.Components.RowDisplays.DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == name)?.DecorationText;
            await AppRun.Until(() => Line("Stain") == "£200.00" && Line("Sealer") == "£150.00", "The draft's lines with their amounts");
            Assert.Equal(350m, editor.DisplayModel.ChangeOrderTotalAmount);
            DefaultTwoRowDisplay Media(string name) => run.CurrentPage.Descendants().OfType<DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == name);
            // Only media added in this session carry a remove button; saved files are listed
            // without one. So this count tracks unsaved media: 0 at first, 1 after the new photo.
            Button[] Xs() => run.CurrentPage.Descendants().OfType<Button>().Where(b => b.Command == editor.RemoveMedia).Distinct().ToArray();
            await AppRun.Until(() => Media("deck-plan.pdf")?.DecorationText == "2.00 MB" && Media("deck.jpg")?.DecorationText == "2.00 MB" && Xs().Length == 0, "The saved file and photo with their sizes and no X");
            var downloads = global::Android.App.DownloadManager.Enqueued;
            // The download queue is shared, so it is emptied first and only the tap below can
            // satisfy the wait.
            downloads.Clear();
            Rows.Tap(Media("deck-plan.pdf"));
            await AppRun.Until(() => downloads.Any(d => d.DestinationSubPath == "deck-plan.pdf"), "The saved file opened");
            run.Tap("addPhotosAction");
            var uploader = Open.Vm<MediaUploaderPageViewModel>(await run.WaitForPageAsync<MediaUploaderPage>());
            // CrossMedia hands back this path as the taken photo, so a three-byte file is written
            // there before the add runs.
            CrossMedia.PhotoPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jco-media", "railing.jpg");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(CrossMedia.PhotoPath));
            System.IO.File.WriteAllBytes(CrossMedia.PhotoPath, new byte[] { 1, 2, 3 });
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue("Take picture");
            // The answer queued just above picks "Take picture" from the choice the add action
            // offers.
            uploader.AddMedia.Execute(null);
            await AppRun.Until(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null), "The photo taken");
            // The path is cleared once the photo is listed, so no later add returns it again.
            CrossMedia.PhotoPath = null;
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await AppRun.Until(() => Xs().Length == 1, "The new photo with its X");
            AppRun.OnMain(() => ((IButtonController)Xs()[0]).SendClicked());
            // Removing the new photo must leave both saved attachments in place.
            await AppRun.Until(() => Xs().Length == 0 && Media("deck-plan.pdf") != null && Media("deck.jpg") != null, "Only the new photo removed");
            editor.DisplayModel.Name = "Change Order #3 - Deck stain and seal";
            editor.SaveDraft.Execute(null);
            list = Open.Vm<ChangeOrderListPageViewModel>(await run.WaitForPageAsync<ChangeOrderListPage>());
            Assert.Equal("Change Order #3 - Deck stain and seal", (string)Stored(run, 3)["Name"]);
            // Order 3 still has exactly two files, so the photo removed before saving was never
            // uploaded.
            Assert.Equal(2, run.Server.Services.GetRequiredService<Store>().Where("files", f => (int?)f["AssociationId"] == 3).Count());

            editor = await EditorAsync(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3));
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue(true);
            // The true answer queued just above confirms the delete prompt.
            editor.DeleteDraftChangeOrder.Execute(null);
            await run.WaitForPageAsync<ChangeOrderListPage>();
            // Deletion is confirmed by the stored row disappearing.
            Assert.True(await Open.WaitAsync(() => Stored(run, 3) == null));
        }

        [Theory]
        [InlineData(false, "Permit fee", 250)]
        [InlineData(true, "Sales tax", 80)]
        public async Task ANamedChangeOrderWithATaxOrAFeeIsReleasedWithTheTotalAsEntered(bool tax, string charge, int amount)
        {
            // Cost codes are switched off in the first contractor's estimate before the app
            // starts.
            using var run = new AppRun(data => data["contractors"][0]["Estimate"]["UsesCostCodes"] = false);
            var editor = await EditorAsync(run, (await ListAsync(run)).AddChangeOrder);
            run.Type("changeOrderNameEntry", "Change Order #4 - " + charge);
            run.Tap(tax ? "addTaxAction" : "addExtraChargeAction");
            var form = Open.Vm<COAddEditExtraChargePageViewModel>(await run.WaitForPageAsync<COAddEditExtraChargePage>());
            form.Description = charge;
            if (tax)
            {
                // With the Amount calculation the tax is entered as a figure, not a rate. The test
                // expects the released total to equal it, for example 80.
                form.SelectedTaxCalculation = form.TaxCalculations.First(t => t.Description == "Amount");
                form.TaxAmount = amount;
            }
            else
                form.ClientPrice = amount;
            form.PopOutToAddEditChangeOrder.Execute(null);
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await PickApproversAsync(run, editor, 1);
            run.Tap("releaseChangeOrderAction");

            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            // The actual total is passed as the failure message, so a mismatch shows what was
            // computed.
            Assert.True(await Open.WaitAsync(() => details.DisplayModel.ChangeOrderTotalAmount == amount), details.DisplayModel.ChangeOrderTotalAmount.ToString());
            Assert.Equal("Change Order #4 - " + charge, (string)Stored(run, 4)["Name"]);
            Assert.Equal(2, (int)Stored(run, 4)["ChangeOrderStatus"]);
        }

        [Theory]
        [InlineData("", false, "A title is required.")]
        [InlineData("Change Order #4", true, "Select at least one team member to approve.")]
        public async Task ABlankNameOrAReleaseWithoutATeamMemberApproverShowsItsMessage(string name, bool release, string message)
        {
            using var run = new AppRun();
            var list = await ListAsync(run);
            var editor = await EditorAsync(run, list.AddChangeOrder);
            // Both cases pick user 3 alone. The release case then fails on its approvers, and the
            // draft case fails on its blank title.
            await PickApproversAsync(run, editor, 3);

            editor.DisplayModel.Name = name;
            (release ? editor.ReleaseChangeOrder : editor.SaveDraft).Execute(null);

            // Shown collects the messages displayed. On failure, all of them are joined into the
            // assertion message.
            Assert.True(await Open.WaitAsync(() => Open.Shown.Any(s => s.Contains(message))), string.Join("|", Open.Shown));
            Assert.IsType<AddEditChangeOrderPage>(run.CurrentPage);
            // With no order 4 stored, the refused action saved nothing.
            Assert.Null(Stored(run, 4));
        }
    }
}
