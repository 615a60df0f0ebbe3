/*
 * Walks the selections feature from its category list into selection details and option details,
 * checking files, options, charges, totals, comments, search, and the client's free-form option
 * flow. Tests seed extra files or comments through AppRun's data hook and open the feature.
 * Because the lists load asynchronously, they then poll view models or the rendered rows. Rows and
 * Amounts read what the page shows by walking logical children for DefaultTwoRowDisplay views with
 * a given automation id. AttachAsync uploads through the header's attach action, and the Store is
 * read back to confirm what was kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Content;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Selections
{
    [Collection("Jobs")]
    public class SelectionListTests
    {
        [Fact]
        public async Task SelectionsShowByCategoryWithTheirOptionsFilesAndOptionDetails()
        {
            // The seed adds one file on selection 1, the charges and cost lines from SelectionRun,
            // and a client-visible comment on selection 1. It also turns off uploads for the first
            // contractor.
            using var run = new AppRun(data =>
            {
                ((JArray)data["files"]).Add(JObject.FromObject(new
                {
                    UserFileOId = 50, ProjectId = 10, AssociationId = 1, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = "fixture-spec.pdf",
                    FileAttachmentUrl = "files/50/fixture-spec.pdf", IsPhoto = false, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off"
                }));
                SelectionRun.AddChargesAndCostLines(data);
                data["contractors"][0]["AllowFileUploadOnSelections"] = false;
                ((JArray)data["comments"]).Add(JObject.FromObject(new
                {
                    CommentOId = 30, ProjectId = 10, CommentFK = 1, CommentTypeId = "Selection", CommentText = "Which finish?", CommentDateTime = "2026-12-02T10:00:00", UserOId = 3, IsVisibleToClient = true
                }));
            });
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            // AccordionItems is null until the list loads, hence the null-conditional wait for two
            // categories.
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            // Each category header holds exactly one selection, in the order Bathrooms then
            // Kitchen.
            Assert.Equal(new[] { ("Bathrooms", "Bath fixtures"), ("Kitchen", "Countertops") }, list.AccordionItems.Select(c => (c.HeaderText, c.Leaves.Single().Name)));

            list.NavigateToSelectionDetails.Execute(list.AccordionItems[0].Leaves[0]);
            var details = await run.ModelAsync<SpecAndSelectionDetailsPage, SpecAndSelectionDetailsPageViewModel>();
            Assert.Equal("Bath fixtures", details.SelectionName);
            Assert.Equal(new[] { "fixture-spec.pdf" }, details.FileAttachmentDisplayList.Select(f => f.PrimaryText));
            // Declined options are left out, so two options remain to compare.
            Assert.Equal(2, details.SelectionOptionDisplayList.Count(o => !o.IsDeclinedOption));
            // Charges render after the details load, so the shown rows are polled until both
            // charge amounts appear in currency form.
            await AppRun.Until(() => Amounts(run.CurrentPage, "chargeDisplay") == "Overhead $287.35|Permit fee $73.25", "The selection's charges");
            Assert.Equal("$3,597.44", ((Label)run.Find("totalBudgetPriceDisplay")).Text);
            // The contractor allows no uploads on selections, so none is offered.
            Assert.False(AppRun.Shows(run.Find("attachFilesAction")));

            // Its comments open on the selection's own thread.
            run.Tap("commentsAction");
            var thread = await run.ModelAsync<ConversationThreadPage, ConversationThreadPageViewModel>();
            await FinancialsRun.Until(() => thread.Comments.SelectMany(g => g).Any());
            Assert.Equal(new[] { "Which finish?" }, thread.Comments.SelectMany(g => g).Select(c => c.CommentText));
            // Going back should return to the same selection's details page.
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();

            // The option is picked by its secondary text, which holds the option's description.
            details.NavigateToSelectionOptionDetailsPage.Execute(details.SelectionOptionDisplayList.First(o => o.SecondaryText == "Matte black set"));
            var option = await run.ModelAsync<SelectionOptionDetailsPage, SelectionOptionDetailsPageViewModel>();
            await FinancialsRun.Until(() => option.SelectionOptionDetailsDisplayModel != null);
            Assert.Equal("Matte black set", option.SelectionOptionDetailsDisplayModel.Description);
            // The option page lists its own cost lines and charges, separate from the
            // selection-level charges shown earlier.
            await AppRun.Until(() => Amounts(run.CurrentPage, "costLineDisplay") == "Faucet set $1,800.00|Install labor $380.00", "The option's cost lines");
            Assert.Equal("Overhead $214.66|Delivery charge $95.50", Amounts(run.CurrentPage, "chargeDisplay"));
            // The option's original budget is shown with the same total as the selection's budget
            // price.
            Assert.Equal("$3,597.44", ((Label)run.Find("originalBudgetDisplay")).Text);
        }

        [Fact]
        public async Task TheClientDescribesAFreeFormOptionAndMakesChangesAndClearsIt()
        {
            // The seed adds a free-form selection, and a client account signs in instead of the
            // contractor.
            using var run = new AppRun(SelectionRun.AddFreeFormSelection);
            await run.SignInAsync<MainTabPage>("lee.client@mail.example", "our-house");
            var overview = await run.ModelAsync<ProjectOverviewPage, ProjectOverviewPageViewModel>();
            // The project menu loads asynchronously, so the test waits for the Selections item
            // before navigating.
            await FinancialsRun.Until(() => overview.MenuItems.Any(m => m.MenuItemType == MenuItemType.Selections));
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == MenuItemType.Selections));
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            // TapWhenEnabledAsync waits until the command may run. Door hardware is taken from the
            // second category.
            await AppRun.TapWhenEnabledAsync(list.NavigateToSelectionDetails, list.AccordionItems[1].Leaves.First(l => l.Name == "Door hardware"));
            var details = await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();
            await AppRun.Until(() => Rows(details, "selectionOptionAction").Any(), "The free-form option");
            // The client is not shown the budget total.
            Assert.False(AppRun.Shows(run.Find("totalBudgetPriceDisplay")));
            // From the header the client attaches a file, then a photo; both are listed and kept on the selection.
            await AttachAsync(run, "Files", "hinge-spec.pdf");
            await AttachAsync(run, "Photos", "door.jpg");
            await AppRun.Until(() => Rows(details, "fileAttachmentAction").Count() == 2, "The attached file and photo");
            // Kept files are the server records associated with selection 3 whose association type
            // parses to Selection.
            var kept = run.Server.Services.GetRequiredService<Store>().Where("files", f => Store.Int(f, "AssociationId") == 3 && f["FileAssociationType"].ToObject<MediaAssociationType>() == MediaAssociationType.Selection);
            Assert.Equal(kept.Select(f => (string)f["FileAttachmentName"]).OrderBy(n => n), Rows(details, "fileAttachmentAction").Select(r => r.PrimaryText).OrderBy(n => n));
            // One kept record is a file and the other is a photo.
            Assert.Equal(new[] { false, true }, kept.Select(f => (bool)f["IsPhoto"]).OrderBy(p => p));
            Jobs.Rows.Tap(Rows(details, "selectionOptionAction").First());
            await run.WaitForPageAsync<SelectionOptionDetailsPage>();
            await AppRun.Until(() => AppRun.Shows(run.Find("optionDescriptionEditor")), "The description's field");
            // The make action stays disabled until a description is typed.
            Assert.False(((Button)run.Find("makeSelectionAction")).IsEnabled);
            // Reads the first option of selection 3 fresh from the store on every call, so each
            // poll sees the latest save.
            JToken Stored() => run.Server.Services.GetRequiredService<Store>().Find("selections", "SelectionId", 3)["SelectionOptionList"][0];

            // The first pass makes the choice. The second changes an already made choice, so both
            // the make and the update path are saved with their descriptions.
            foreach (string description in new[] { "Emtek lever, satin brass", "Emtek lever, aged bronze" })
            {
                run.Type("optionDescriptionEditor", description);
                // TapIf taps only when the button is enabled, and Until retries it until a tap
                // happens.
                await AppRun.Until(() => AppRun.TapIf(() => ((Button)run.Find("makeSelectionAction")).IsEnabled, () => run.Tap("makeSelectionAction")), "The make tap");
                await AppRun.Until(() => (bool)Stored()["IsSelected"] && (string)Stored()["Description"] == description, "The choice kept");
                // After a choice is made, both the clear action and the make action (now updating)
                // are shown.
                await AppRun.Until(() => AppRun.Shows(run.Find("clearSelectionAction")) && AppRun.Shows(run.Find("makeSelectionAction")), "Update and clear");
            }

            run.Tap("clearSelectionAction");
            await AppRun.Until(() => !(bool)Stored()["IsSelected"], "The choice cleared");
            // After clearing, the make action must be shown and enabled again before it is tapped.
            await AppRun.Until(() => AppRun.TapIf(() => AppRun.Shows(run.Find("makeSelectionAction")) && ((Button)run.Find("makeSelectionAction")).IsEnabled, () => run.Tap("makeSelectionAction")), "The make tap after clearing");
            await AppRun.Until(() => (bool)Stored()["IsSelected"], "The choice made again");
        }

        /// <summary>
        /// Taps Attach in the selection's header, picks the kind, then a file (or a gallery photo), and uploads it.
        /// </summary>
        static async Task AttachAsync(AppRun run, string kind, string name)
        {
            // Each kind writes a three-byte file under its own temp folder, so the picker or
            // gallery gets a real path.
            string path = Path.Combine(Path.GetTempPath(), "jselection", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue(kind);
            // The kind answer queued above is consumed by the prompt this tap opens.
            run.Tap("attachFilesAction");
            var uploader = await run.ModelAsync<MediaUploaderPage, MediaUploaderPageViewModel>();
            // Photos go through the gallery: a second queued answer chooses a picture, and the
            // activity result is completed by hand.
            if (kind == "Photos")
            {
                ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Choose picture");
                uploader.AddMedia.Execute(null);
                // The test waits until the app has started an activity for result under code 4,
                // then completes it with the file's URI as clip data.
                await AppRun.Until(() => run.Activity.PendingResults.ContainsKey(4), "The gallery");
                run.Activity.PerformActivityResult(4, global::Android.App.Result.Ok, new Intent { ClipData = ClipData.NewRawUri("", global::Android.Net.Uri.Parse("file://" + path)) });
            }
            else
                await Media.MediaSteps.PickFileAsync(uploader, path);
            // The upload runs only once exactly one item is picked and the command can execute. It
            // is started on the main thread.
            await AppRun.Until(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null), "The picked " + name);
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));
            // The upload returns to the selection's details page.
            await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();
        }
        [Fact]
        public async Task EachSelectionShowsItsFilesAndPricedOptionsWithTheChosenOneAndBackReturnsToTheList()
        {
            using var run = new AppRun(data =>
            {
                // Each of selections 1 and 2 gets one client-visible file.
                foreach (var (id, selection, name) in new[] { (50, 1, "fixture-spec.pdf"), (51, 2, "slab-sample.pdf") })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = selection, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = name,
                        FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = false, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off" }));
            });
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);

            // Each expected option reads description, price, then "-" when not chosen or "chosen"
            // when the row shows a right image.
            foreach (var (category, file, options) in new[] { (0, "fixture-spec.pdf", "Brushed nickel set $2,200.00 -|Matte black set $2,750.00 -"), (1, "slab-sample.pdf", "Quartz, 3cm $6,400.00 chosen") })
            {
                await AppRun.TapWhenEnabledAsync(list.NavigateToSelectionDetails, list.AccordionItems[category].Leaves[0]);
                var page = await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();
                // The page shows the previous selection until its load starts.
                await AppRun.Until(() => Rows(page, "fileAttachmentAction").Select(r => r.PrimaryText).SequenceEqual(new[] { file }), "The selection's file");
                // Only rows with a decoration text, the price, count as options in this
                // comparison.
                await AppRun.Until(() => options == string.Join("|", Rows(page, "selectionOptionAction").Where(r => r.DecorationText != null)
                    .Select(r => $"{r.SecondaryText} {r.DecorationText} {(string.IsNullOrEmpty(r.RightImageSource) ? "-" : "chosen")}")), "The selection's options");

                // The back action must return to the category list before the next selection is
                // opened.
                run.Tap("backAction");
                await FinancialsRun.Until(() => run.CurrentPage is SpecAndSelectionsPage);
            }
        }

        [Fact]
        public async Task ASelectionsDetailsShowItsPhotoAndItsFile()
        {
            using var run = new AppRun(data =>
            {
                foreach (var (id, name, photo) in new[] { (50, "fixture-spec.pdf", false), (52, "vanity.jpg", true) })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 1, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = name,
                        FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = photo, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off" }));
            });
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);

            await AppRun.TapWhenEnabledAsync(list.NavigateToSelectionDetails, list.AccordionItems[0].Leaves[0]);
            var page = await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();
            // Both the file and the photo load as rows before their names are compared in sorted
            // order.
            await FinancialsRun.Until(() => Rows(page, "fileAttachmentAction").Count() == 2);
            Assert.Equal(new[] { "fixture-spec.pdf", "vanity.jpg" }, Rows(page, "fileAttachmentAction").Select(r => r.PrimaryText).OrderBy(n => n));
        }

        /// <summary>
        /// The rows the page shows under the given automation id (its templated views reach some
        /// more than once).
        /// </summary>
        static IEnumerable<DefaultTwoRowDisplay> Rows(Element root, string automationId) => Matches(root, automationId).Distinct();

        /// <summary>
        /// Each shown row's text and amount, as "text amount|text amount".
        /// </summary>
        static string Amounts(Element root, string automationId) =>
            string.Join("|", Rows(root, automationId).Where(AppRun.Shows).Select(r => $"{r.PrimaryText} {r.DecorationText}"));

        /// <summary>
        /// Searches depth first through logical children. A matching row is returned without
        /// looking inside it, and templated views can reach one row twice, which is why Rows
        /// applies Distinct.
        /// </summary>
        static IEnumerable<DefaultTwoRowDisplay> Matches(Element root, string automationId) =>
            (root as DefaultTwoRowDisplay)?.AutomationId == automationId ? new[] { (DefaultTwoRowDisplay)root }
            : ((IElementController)root).LogicalChildren.SelectMany(child => Matches(child, automationId));

        [Fact]
        public async Task ASearchMatchingNothingShowsNoResultsAndCancellingItBringsTheCategoriesBack()
        {
            using var run = new AppRun();
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);

            // A search for a term that matches nothing shows the no-results screen and clears
            // AccordionItems to null.
            list.SearchBarText = "skylight";
            list.Search.Execute(null);
            await FinancialsRun.Until(() => list.IsNoResultsScreenVisible);
            Assert.Null(list.AccordionItems);

            // Cancelling the search reloads both categories and hides the no-results screen.
            list.CancelSearch.Execute(null);
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            Assert.False(list.IsNoResultsScreenVisible);
        }
    }
}
