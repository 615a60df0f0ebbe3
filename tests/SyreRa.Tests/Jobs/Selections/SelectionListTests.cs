using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
using Xunit;

namespace SyreRa.Tests.Jobs.Selections
{
    [Collection("Jobs")]
    public class SelectionListTests
    {
        [Fact]
        public async Task SelectionsShowByCategoryWithTheirOptionsFilesAndOptionDetails()
        {
            using var run = new AppRun(data => ((JArray)data["files"]).Add(JObject.FromObject(new
            {
                UserFileOId = 50, ProjectId = 10, AssociationId = 1, FileAssociationType = "Selection", UserOId = 1, FileAttachmentName = "fixture-spec.pdf",
                FileAttachmentUrl = "files/50/fixture-spec.pdf", IsPhoto = false, UploadDate = "2026-12-02T09:00:00", ClientUserFileVisibilityType = "On", PartnerUserFileVisibilityType = "Off"
            })));
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Selections);
            var list = await run.ModelAsync<SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();
            await FinancialsRun.Until(() => list.AccordionItems?.Count == 2);
            Assert.Equal(new[] { ("Bathrooms", "Bath fixtures"), ("Kitchen", "Countertops") }, list.AccordionItems.Select(c => (c.HeaderText, c.Leaves.Single().Name)));

            list.NavigateToSelectionDetails.Execute(list.AccordionItems[0].Leaves[0]);
            var details = await run.ModelAsync<SpecAndSelectionDetailsPage, SpecAndSelectionDetailsPageViewModel>();
            Assert.Equal("Bath fixtures", details.SelectionName);
            Assert.Equal(new[] { "fixture-spec.pdf" }, details.FileAttachmentDisplayList.Select(f => f.PrimaryText));
            Assert.Equal(2, details.SelectionOptionDisplayList.Count(o => !o.IsDeclinedOption));

            details.NavigateToSelectionOptionDetailsPage.Execute(details.SelectionOptionDisplayList.First(o => o.SecondaryText == "Matte black set"));
            var option = await run.ModelAsync<SelectionOptionDetailsPage, SelectionOptionDetailsPageViewModel>();
            await FinancialsRun.Until(() => option.SelectionOptionDetailsDisplayModel != null);
            Assert.Equal("Matte black set", option.SelectionOptionDetailsDisplayModel.Description);
        }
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
