/*
 * Covers the project media feature: a label list that leads to a label's photos and on to the
 * photo viewer, and the move straight to an empty photo list when a project has no labelled
 * photos. Photos are seeded as records in the "files" array before the app starts. Each page's
 * view model is awaited until it has loaded before its contents are checked.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs.Projects.Photos;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Media
{
    [Collection("Jobs")]
    public class PhotosTests
    {
        [Fact]
        public async Task APhotoOfALabelOpensInThePhotoViewer()
        {
            // Adds two photos to project 10: a 360 photo labelled Framing and a plain photo
            // labelled Finishes.
            using var run = new AppRun(data => Add((JArray)data["files"],
                new { UserFileOId = 3, ProjectId = 10, AssociationId = 10, FileAssociationType = "Project", UserOId = 1, FileAttachmentName = "framing-west.jpg",
                    FileAttachmentUrl = "files/3/framing-west.jpg", IsPhoto = true, SpecialFileType = "ThreeSixtyPhoto", UploadDate = "2026-12-11T09:00:00", MobileLabelDtoList = new[] { new { LabelOId = 1, Name = "Framing" } } },
                new { UserFileOId = 4, ProjectId = 10, AssociationId = 10, FileAssociationType = "Project", UserOId = 1, FileAttachmentName = "tile.jpg",
                    FileAttachmentUrl = "files/4/tile.jpg", IsPhoto = true, UploadDate = "2026-12-12T09:00:00", MobileLabelDtoList = new[] { new { LabelOId = 2, Name = "Finishes" } } }));
            await run.OpenProjectFeatureAsync("dana@harborline.example", "build-it", 10, MenuItemType.Media);
            var labels = (await run.WaitForPageAsync<NewMediaLabelsPage>()).Model<NewMediaLabelsPageViewModel>();
            await MediaSteps.Until(() => labels.Labels.Any());
            // "Unlabeled" comes after the labels taken from the photos.
            Assert.Equal(new[] { "Framing", "Finishes", "Unlabeled" }, labels.Labels.Select(l => l.Description));

            // Opens label 1, Framing.
            labels.LabelSelected.Execute(1);
            var photosPage = await run.WaitForPageAsync<NewPhotosListPage>();
            var photos = photosPage.Model<NewPhotosListPageViewModel>();
            await MediaSteps.Until(() => photos.ProjectPhotos.Any());
            // The seeded 360 photo lists together with a Framing photo that is already in the base
            // data.
            Assert.Equal(new[] { "framing-west.jpg", "framing-east.jpg" }, photos.ProjectPhotos.Select(p => p.FirstLabelText));
            // The 360 photo's row shows the 360 overlay over its picture, the plain photo's none.
            var rows = Rows.Of(photosPage.Descendants().OfType<ListView>().First()).Cast<DefaultThreeRowDisplay>();
            Assert.Equal(new[] { "framing-west.jpg True", "framing-east.jpg False" }, rows.Select(r => r.FirstLabelText + " " + r.ShowLayeredImage));

            photos.PhotoSelected.Execute(3);
            var viewer = (await run.WaitForPageAsync<PhotoDisplayPage>()).Model<PhotoDisplayPageViewModel>();
            // The viewer's URL is built from the server's base address, with the project and file
            // ids in its query.
            Assert.Equal(run.Server.Urls.First() + "/mobile/shared/ShowNativeMobilePhoto.aspx?projectoid=10&fileoid=3", viewer.PhotoUrl);
        }

        /// <summary>
        /// Converts each anonymous object to JSON and appends it to the seed array.
        /// </summary>
        private static void Add(JArray files, params object[] added)
        {
            foreach (object file in added)
                files.Add(JObject.FromObject(file));
        }

        [Fact]
        public async Task AProjectWithoutLabelledPhotosOpensTheEmptyDefaultList()
        {
            using var run = new AppRun();
            // Project 11 has no labelled photos.
            await run.OpenProjectFeatureAsync("dana@harborline.example", "build-it", 11, MenuItemType.Media);

            var photos = (await run.WaitForPageAsync<NewPhotosListPage>()).Model<NewPhotosListPageViewModel>();
            // The list opens with "Unlabeled" as its name and is awaited until the load replaces
            // it.
            await MediaSteps.Until(() => photos.LabelName != "Unlabeled");
            Assert.Empty(photos.ProjectPhotos);
            Assert.Equal("There are no photos on this project.", photos.LabelName);
            // The labels page is skipped, so it never enters the stack.
            Assert.DoesNotContain(run.PagesOnScreen(), p => p is NewMediaLabelsPage);
        }
    }
}
