/*
 * Drives the purchase order editor end to end in a running app: creating and releasing an order
 * with one line, deleting a draft, picking a trade partner for a stored draft, editing an existing
 * line, attaching media, and rejecting orders that break a rule. Each test signs in and opens the
 * list through PurchaseOrderDetailsTests.ListAsync, then moves page by page by executing view
 * model commands or tapping views by automation id, waiting for each page before touching the
 * next. Results are checked in the server's Store, which the Store helper resolves from the
 * running server's services, and in the editor's display lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Media;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using SyreRa.Tests.Jobs.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using Xunit;

namespace SyreRa.Tests.Jobs.PurchaseOrders
{
    [Collection("Jobs")]
    public class AddEditPurchaseOrderTests
    {
        /// <summary>
        /// Resolves the server's Store from the run's service provider, so a test can read what a
        /// save or release actually wrote.
        /// </summary>
        static SyreRa.Api.Store Store(AppRun run) => Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SyreRa.Api.Store>(run.Server.Services);

        [Fact]
        public async Task ANewOrderWithALineIsReleasedToATradePartnerAndADraftIsDeleted()
        {
            using var run = new AppRun();
            // The seeded project holds two orders, which ListAsync asserts before anything is
            // added.
            var list = await PurchaseOrderDetailsTests.ListAsync(run, 2);
            var editor = Open.Vm<AddEditPurchaseOrderPageViewModel>(await Open.TapAsync<AddEditPurchaseOrdersPage>(run, list.NavigateToAddPurchaseOrder));
            editor.PurchaseOrderTitle = "Drywall";

            run.Tap("addLineItemAction");
            // The line editor opens on its own page, and its view model is written to directly,
            // the way the bound fields would be.
            var line = Open.Vm<ViewAddEditPurchaseOrderLineItemPageViewModel>(await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>());
            line.LineItemDescription = "Hang and tape";
            line.Quantity = 3;
            line.UnitPrice = 400;
            line.SelectedUnitType = line.AvailableUnitTypes.First(u => u.Description == "ea");
            // Choosing an accounting code leaves the line editor for the settings page; the line
            // view model stays in use after the return.
            var codes = Open.Vm<SyreRa.UI.Entities.PageModels.Settings.AccountSettingsPageViewModel>(await Open.TapAsync<SyreRa.UI.Pages.Settings.AccountingSettingsPage>(run, line.NavigateToAccountingCodeSettingsPage));
            // Codes load after the page appears, so the test waits for them before looking one up
            // by description.
            Assert.True(await Open.WaitAsync(() => codes.SelectableItems.Any()));
            codes.UpdateSelectedAccountingSetting.Execute(codes.SelectableItems.First(i => i.Description == "Framing"));
            await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>();
            // Leaving the line page hands the line back to the editor still held in editor.
            line.PopoutToAddEditPurchaseOrder.Execute(null);
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();

            var partners = Open.Vm<PurchaseOrdersAssigneeFilterPageViewModel>(await Open.TapAsync<PurchaseOrdersAssigneeFilterPage>(run, editor.NavigateToAssigneeFilterPage));
            // The assignee list fills after the page opens; the partner with AssigneeId 4 must be
            // present before it is picked.
            Assert.True(await Open.WaitAsync(() => partners.AssignableUsersDisplayList.Any(u => u.AssigneeId == 4)));
            partners.PopoutToPurchaseOrdersFilterPage.Execute(partners.AssignableUsersDisplayList.First(u => u.AssigneeId == 4));
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            editor.ReleasePurchaseOrder.Execute(null);

            // Release returns to the list, and only then is the store checked.
            await run.WaitForPageAsync<PurchaseOrdersPage>();
            // With two seeded orders the new one is expected under PurchaseOrderId 3; the messages
            // shown so far go into the failure text.
            Assert.True(await Open.WaitAsync(() => Store(run).Find("purchaseOrders", "PurchaseOrderId", 3) != null), string.Join("|", Open.Shown));
            var saved = Store(run).Find("purchaseOrders", "PurchaseOrderId", 3);
            // The partner picked with AssigneeId 4 is stored as ContractorPartnerOId.
            Assert.Equal(4, (int)saved["ContractorPartnerOId"]);
            Assert.Equal(SyreRa.Core.Entities.Enums.PurchaseOrderStatusType.Released, saved["PurchaseOrderStatusType"].ToObject<SyreRa.Core.Entities.Enums.PurchaseOrderStatusType>());
            // The single line stores the code picked as "Framing" under CostCodeOId 100.
            Assert.Equal(100, (int)saved["PurchaseOrderLineItemsList"].Single()["CostCodeOId"]);

            // The list must show three orders before order 2 is opened, so the tap finds the
            // refreshed rows.
            Assert.True(await Open.WaitAsync(() => list.PurchaseOrdersDisplayList.SelectMany(g => g).Count() == 3));
            editor = Open.Vm<AddEditPurchaseOrderPageViewModel>(await Open.TapAsync<AddEditPurchaseOrdersPage>(run, list.NavigateToPurchaseOrderDetails, list.PurchaseOrdersDisplayList.SelectMany(g => g).First(p => p.ItemId == 2)));
            // A non-empty editor alone is not enough: the stored draft's title must have loaded
            // before it is deleted.
            Assert.True(await Open.WaitAsync(() => editor.PurchaseOrderTitle == "Framing lumber"));
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue(true);
            // The yes answer was queued just above, before the command runs, so the confirmation
            // the delete raises has an answer waiting.
            editor.DeleteDraftPurchaseOrder.Execute(null);
            // Deletion is seen by the draft's id disappearing from the store.
            Assert.True(await Open.WaitAsync(() => Store(run).Find("purchaseOrders", "PurchaseOrderId", 2) == null), string.Join("|", Open.Shown));
        }

        /// <summary>
        /// Flattens an element and its logical children depth first, parent before children, so a
        /// query can reach views nested in layouts and templates.
        /// </summary>
        static IEnumerable<Element> All(Element root) => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>
        /// Opens the stored draft with ItemId 2 from the list and returns its editor once the
        /// draft's title has loaded.
        /// </summary>
        static async Task<AddEditPurchaseOrderPageViewModel> OpenDraftAsync(AppRun run, PurchaseOrdersPageViewModel list)
        {
            var editor = Open.Vm<AddEditPurchaseOrderPageViewModel>(await Open.TapAsync<AddEditPurchaseOrdersPage>(run, list.NavigateToPurchaseOrderDetails, list.PurchaseOrdersDisplayList.SelectMany(g => g).First(p => p.ItemId == 2)));
            Assert.True(await Open.WaitAsync(() => editor.PurchaseOrderTitle == "Framing lumber"));
            return editor;
        }

        [Fact]
        public async Task AStoredDraftWithoutAPartnerAndWithALongNumberGetsOneAndIsReleased()
        {
            using var run = new AppRun(data =>
            {
                // 9876543210 is larger than the int maximum of 2,147,483,647, so the number must
                // survive as a long through load and release (checked below).
                data["purchaseOrders"][1]["Number"] = 9876543210L;
                // Turns on purchase order notifications for the first contractor, which adds the
                // recipients picker read below.
                data["contractors"][0]["PurchaseOrderNotifications"] = true;
            });
            var editor = await OpenDraftAsync(run, await PurchaseOrderDetailsTests.ListAsync(run, 2));
            run.Tap("assigneeFilterAction");
            var partners = Open.Vm<PurchaseOrdersAssigneeFilterPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersAssigneeFilterPage>());
            Assert.True(await Open.WaitAsync(() => partners.AssignableUsersDisplayList.Any(u => u.AssigneeId == 4)));
            partners.PopoutToPurchaseOrdersFilterPage.Execute(partners.AssignableUsersDisplayList.First(u => u.AssigneeId == 4));
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            // Both the view model's partner and the picker button's text must change before the
            // recipients are read.
            await AppRun.Until(() => editor.TradePartner?.AssigneeOId == 4 && ((Button)run.Find("assigneeFilterAction")).Text == "Ace Electric", "The partner picked");
            // The people to notify: the trade partner and the staff who view financials, each under its group.
            await Rows.PickerGroupsReadAsync(run, "selectNotificationRecipientsAction", "TEAM MEMBERS: Dana Reyes|TRADE PARTNERS: Ace Electric");
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            run.Tap("assigneeFilterAction");
            partners = Open.Vm<PurchaseOrdersAssigneeFilterPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersAssigneeFilterPage>());
            // Reopening the picker must mark the order's current partner as selected.
            await AppRun.Until(() => partners.AssignableUsersDisplayList.Any(u => u.AssigneeId == 4 && u.IsSelected), "The order's partner selected in the picker");
            partners.PopoutToPurchaseOrdersFilterPage.Execute(partners.AssignableUsersDisplayList.First(u => u.AssigneeId == 4));
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            // Release is tapped through its button rather than the command, so the button's
            // binding is exercised as well.
            run.Tap("releasePurchaseOrderAction");

            await run.WaitForPageAsync<PurchaseOrdersPage>();
            var saved = Store(run).Find("purchaseOrders", "PurchaseOrderId", 2);
            // The store row is read once and then polled, since the release may land after the
            // list page appears.
            Assert.True(await Open.WaitAsync(() => (int?)saved["ContractorPartnerOId"] == 4), string.Join("|", Open.Shown));
            Assert.Equal(SyreRa.Core.Entities.Enums.PurchaseOrderStatusType.Released, saved["PurchaseOrderStatusType"].ToObject<SyreRa.Core.Entities.Enums.PurchaseOrderStatusType>());
            Assert.Equal(9876543210L, (long)saved["Number"]);
        }

        [Fact]
        public async Task AnExistingLineIsOpenedFromItsRowEditedAndSaved()
        {
            using var run = new AppRun(data =>
            {
                // Gives the project a pound currency symbol so amounts are checked with it, and
                // adds a second line to draft 2: 20 at 35 each.
                data["projects"][0]["CurrencySymbol"] = "£";
                ((JArray)data["purchaseOrders"][1]["PurchaseOrderLineItemsList"]).Add(JObject.FromObject(new { PurchaseOrderLineId = 4, Description = "Sheathing", CostCodeOId = 100, Quantity = 20, UnitCost = 35 }));
            });
            var editor = await OpenDraftAsync(run, await PurchaseOrderDetailsTests.ListAsync(run, 2));
            DefaultTwoRowDisplay row = null;
            // The row is assigned inside the condition, so once the wait ends it holds the first
            // two-row display reading "Lumber package".
            await AppRun.Until(() => (row = All(run.CurrentPage).OfType<DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == "Lumber package")) != null, "The line's row");
            // Reads every sibling of the line's row in order: line rows and the total row give
            // text and amount, and anything else is expected to hold exactly one button, whose
            // text is used.
            string Shown() => string.Join("|", ((StackLayout)row.Parent).Children.Select(r => r switch
            {
                DefaultTwoRowDisplay line => $"{line.PrimaryText} {line.DecorationText}",
                DefaultOneRowDisplay total => $"{total.PrimaryText} {total.DecorationText}",
                _ => All(r).OfType<Button>().Single().Text
            }));
            // The added line is 20 × 35 = £700.00, and 18,400 + 700 gives the £19,100.00 total,
            // followed by the add button.
            await AppRun.Until(() => Shown() == "Lumber package £18,400.00|Sheathing £700.00|Total £19,100.00|Add line item", "The lines, the total and the add button: " + Shown());
            // Distinct keeps a button counted once even if the tree walk reaches it twice, so
            // exactly one add-line button must exist.
            Assert.Single(All(run.CurrentPage).OfType<Button>().Where(b => b.AutomationId == "addLineItemAction").Distinct());
            // The row opens through the first nested view carrying a tap recognizer, which is
            // fired on the main thread.
            var cell = All(row).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            AppRun.OnMain(() => ((TapGestureRecognizer)cell.GestureRecognizers[0]).SendTapped(cell));

            var line = Open.Vm<ViewAddEditPurchaseOrderLineItemPageViewModel>(await run.WaitForPageAsync<ViewAddEditPurchaseOrderLineItemPage>());
            // The line must load its own description without falling to the error screen before it
            // is changed.
            Assert.True(await Open.WaitAsync(() => line.LineItemDescription == "Lumber package" && !line.ShowErrorScreen));
            line.Quantity = 2;
            line.PopoutToAddEditPurchaseOrder.Execute(null);
            await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            run.Tap("saveDraftAction");

            // The edited quantity of 2 is looked up in the stored draft by the line's description.
            Assert.True(await Open.WaitAsync(() => (decimal)Store(run).Find("purchaseOrders", "PurchaseOrderId", 2)["PurchaseOrderLineItemsList"].First(l => (string)l["Description"] == "Lumber package")["Quantity"] == 2), string.Join("|", Open.Shown));
        }

        [Fact]
        public async Task APhotoTakenAndAFilePickedInTheEditorAreListedSavedAndShownWhenItIsOpenedAgain()
        {
            using var run = new AppRun();
            var list = await PurchaseOrderDetailsTests.ListAsync(run, 2);
            var editor = await OpenDraftAsync(run, list);
            // Two photos ("0") and one file ("1"), each added through its own add button found by
            // command parameter.
            foreach (var type in new[] { "0", "0", "1" })
            {
                var add = All(run.CurrentPage).OfType<Button>().First(b => b.AutomationId == "addMediaButtonAction" && (string)b.CommandParameter == type);
                AppRun.OnMain(() => ((IButtonController)add).SendClicked());
                var uploader = Open.Vm<MediaUploaderPageViewModel>(await run.WaitForPageAsync<MediaUploaderPage>());
                // Both photo passes reuse the same path; the file only needs to exist, and its
                // three bytes are its whole content.
                string path = Path.Combine(Path.GetTempPath(), "jpo-media", type == "0" ? "site.jpg" : "order.pdf");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
                if (type == "0")
                {
                    // The photo path and the "Take picture" answer are set before AddMedia runs,
                    // so the camera choice and its result are ready when asked for.
                    CrossMedia.PhotoPath = path;
                    ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue("Take picture");
                    uploader.AddMedia.Execute(null);
                }
                else
                {
                    await Media.MediaSteps.PickFileAsync(uploader, path);
                }
                // Upload is only sent once the single chosen item is listed and the command can
                // run.
                Assert.True(await Open.WaitAsync(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null)));
                // Cleared before the next pass so a later file pick cannot pick up this photo.
                CrossMedia.PhotoPath = null;
                AppRun.OnMain(() => uploader.UploadMedia.Execute(null));
                await run.WaitForPageAsync<AddEditPurchaseOrdersPage>();
            }
            // The counts are the editor's own list sizes after three uploads, with the picked file
            // listed first among files.
            Assert.True(await Open.WaitAsync(() => editor.PhotosDisplayList.Count == 3 && editor.FilesDisplayList.Count == 2));
            Assert.Equal("order.pdf", editor.FilesDisplayList[0].PrimaryText);
            // The remove button is chosen by its command and by a photo item as its binding
            // context, so a photo and not the file is removed.
            var remove = All(run.CurrentPage).OfType<Button>().First(b => b.Command == editor.RemoveMedia && ((PurchaseOrderDetailListItemDisplayModel)b.BindingContext).IsPhoto);
            AppRun.OnMain(() => ((IButtonController)remove).SendClicked());
            Assert.True(await Open.WaitAsync(() => editor.PhotosDisplayList.Count == 2));
            run.Tap("saveDraftAction");
            // Saving the draft returns to the list, from which the draft is opened again.
            await run.WaitForPageAsync<PurchaseOrdersPage>();

            editor = await OpenDraftAsync(run, list);
            // On reopening, the media comes back from the store, with the removed photo gone.
            Assert.True(await Open.WaitAsync(() => editor.FilesDisplayList.Count == 2 && editor.PhotosDisplayList.Count == 2), string.Join("|", Open.Shown));
            Assert.Equal("order.pdf", editor.FilesDisplayList[0].PrimaryText);
            // Saved media shows its size in MB; rows are counted once each.
            await AppRun.Until(() => All(run.CurrentPage).OfType<DefaultTwoRowDisplay>().Where(r => r.AutomationId == "displayMediaItemDisplayAction" && r.DecorationText?.EndsWith(" MB") == true).Distinct().Count() == 2, "The saved photo and file with their sizes");
            // Saved media offers no remove button, unlike media added in this session.
            Assert.DoesNotContain(All(run.CurrentPage).OfType<Button>(), b => b.Command == editor.RemoveMedia);
        }

        /// <summary>
        /// Cases: an empty title, a zero number, a release with no partner, a release whose line
        /// lacks a cost code, and a 16-digit number that on its own already exceeds the length
        /// limit.
        /// </summary>
        [Theory]
        [InlineData("", 5, false, "The purchase order needs a title.")]
        [InlineData("Drywall", 0, false, "The purchase order needs a number.")]
        [InlineData("Drywall", 5, true, "Assign a trade partner before releasing the purchase order.")]
        [InlineData("Drywall", 6, true, "Each cost line needs a cost code.")]
        [InlineData("Drywall", 1234567890123456, true, "The prefix and number together must be shorter than 15 characters.")]
        public async Task ANewOrderThatBreaksARuleShowsItsMessageAndIsNotSaved(string title, long number, bool release, string message)
        {
            using var run = new AppRun();
            var list = await PurchaseOrderDetailsTests.ListAsync(run, 2);
            var editor = Open.Vm<AddEditPurchaseOrderPageViewModel>(await Open.TapAsync<AddEditPurchaseOrdersPage>(run, list.NavigateToAddPurchaseOrder));

            editor.PurchaseOrderTitle = title;
            editor.PurchaseOrderNumber = number;
            (release ? editor.ReleasePurchaseOrder : editor.SaveDraft).Execute(null);

            // The rule's message must appear among the messages shown.
            Assert.True(await Open.WaitAsync(() => Open.Shown.Any(s => s.Contains(message))), string.Join("|", Open.Shown));
            // The store still holds only the two seeded orders, so nothing was saved.
            Assert.Equal(2, Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SyreRa.Api.Store>(run.Server.Services).Items("purchaseOrders").Count);
        }
    }
}
