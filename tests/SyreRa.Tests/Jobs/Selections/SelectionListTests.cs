using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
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
            using var run = new AppRun(data =>
            {
                ((JArray)data["files"]).Add(JObject.FromObject(new
                {
                    UserFileOId = 50, ProjectId = 10, AssociationId = 1, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = "fixture-spec.pdf",
                    FileAttachmentUrl = "files/50/fixture-spec.pdf", IsPhoto = false, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off"
                }));
                ((JArray)data["comments"]).Add(JObject.FromObject(new
                {
                    CommentOId = 30, ProjectId = 10, CommentFK = 1, CommentTypeId = "Selection", CommentText = "Which finish?", CommentDateTime = "2026-12-02T10:00:00", UserOId = 3, IsVisibleToClient = true
                }));
            });
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            Assert.Equal(new[] { ("Bathrooms", "Bath fixtures"), ("Kitchen", "Countertops") }, list.AccordionItems.Select(c => (c.HeaderText, c.Leaves.Single().Name)));

            list.NavigateToSelectionDetails.Execute(list.AccordionItems[0].Leaves[0]);
            var details = await run.ModelAsync<SpecAndSelectionDetailsPage, SpecAndSelectionDetailsPageViewModel>();
            Assert.Equal("Bath fixtures", details.SelectionName);
            Assert.Equal(new[] { "fixture-spec.pdf" }, details.FileAttachmentDisplayList.Select(f => f.PrimaryText));
            Assert.Equal(2, details.SelectionOptionDisplayList.Count(o => !o.IsDeclinedOption));

            // Its comments open on the selection's own thread.
            run.Tap("commentsAction");
            var thread = await run.ModelAsync<ConversationThreadPage, ConversationThreadPageViewModel>();
            await FinancialsRun.Until(() => thread.Comments.SelectMany(g => g).Any());
            Assert.Equal(new[] { "Which finish?" }, thread.Comments.SelectMany(g => g).Select(c => c.CommentText));
            run.Activity.OnBackPressed();
            await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();

            details.NavigateToSelectionOptionDetailsPage.Execute(details.SelectionOptionDisplayList.First(o => o.SecondaryText == "Matte black set"));
            var option = await run.ModelAsync<SelectionOptionDetailsPage, SelectionOptionDetailsPageViewModel>();
            await FinancialsRun.Until(() => option.SelectionOptionDetailsDisplayModel != null);
            Assert.Equal("Matte black set", option.SelectionOptionDetailsDisplayModel.Description);
        }
        [Fact]
        public async Task EachSelectionShowsItsFilesAndPricedOptionsWithTheChosenOneAndBackReturnsToTheList()
        {
            using var run = new AppRun(data =>
            {
                foreach (var (id, selection, name) in new[] { (50, 1, "fixture-spec.pdf"), (51, 2, "slab-sample.pdf") })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = selection, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = name,
                        FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = false, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off" }));
            });
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);

            foreach (var (category, file, options) in new[] { (0, "fixture-spec.pdf", "Brushed nickel set $2,200.00 -|Matte black set $2,750.00 -"), (1, "slab-sample.pdf", "Quartz, 3cm $6,400.00 chosen") })
            {
                await AppRun.TapWhenEnabledAsync(list.NavigateToSelectionDetails, list.AccordionItems[category].Leaves[0]);
                var page = await run.WaitForPageAsync<SpecAndSelectionDetailsPage>();
                // The page shows the previous selection until its load starts.
                await AppRun.Until(() => Rows(page, "fileAttachmentAction").Select(r => r.PrimaryText).SequenceEqual(new[] { file }), "The selection's file");
                await AppRun.Until(() => options == string.Join("|", Rows(page, "selectionOptionAction").Where(r => r.DecorationText != null)
                    .Select(r => $"{r.SecondaryText} {r.DecorationText} {(string.IsNullOrEmpty(r.RightImageSource) ? "-" : "chosen")}")), "The selection's options");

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
            await FinancialsRun.Until(() => Rows(page, "fileAttachmentAction").Count() == 2);
            Assert.Equal(new[] { "fixture-spec.pdf", "vanity.jpg" }, Rows(page, "fileAttachmentAction").Select(r => r.PrimaryText).OrderBy(n => n));
        }

        /// <summary>
        /// The rows the page shows under the given automation id (its templated views reach some
        /// more than once).
        /// </summary>
        static IEnumerable<DefaultTwoRowDisplay> Rows(Element root, string automationId) => Matches(root, automationId).Distinct();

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

            list.SearchBarText = "skylight";
            list.Search.Execute(null);
            await FinancialsRun.Until(() => list.IsNoResultsScreenVisible);
            Assert.Null(list.AccordionItems);

            list.CancelSearch.Execute(null);
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            Assert.False(list.IsNoResultsScreenVisible);
        }
    }
}
