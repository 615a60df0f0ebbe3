/*
 * Drives the change-order media uploader in an in-process app run and checks what the uploader and
 * the change-order editor list afterwards. Each test signs in, starts a new change order, and
 * opens the photo or file uploader. It then feeds the uploader gallery picks, camera shots or a
 * picked file. OpenUploaderAsync returns the editor's view model, and assertions run on that same
 * instance after the uploader hands control back. Photo writes the files that the pickers and
 * camera return into one temp folder. CrossMedia.PhotoPath is static, so tests that set it reset
 * it in finally; otherwise later tests would inherit it.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Api;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Pages.DeadEnds;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Xunit;
using Uri = Android.Net.Uri;

namespace SyreRa.Tests.Jobs.Media
{
    /// <summary>
    /// xUnit runs classes in the same collection one after another, never in parallel, so the
    /// static dialog answers and photo path set here cannot mix with another class's.
    /// </summary>
    [Collection("Jobs")]
    public class UploadTests
    {
        [Fact]
        public async Task PhotosFromTheGalleryUploadAndListOnTheChangeOrder()
        {
            // Disposing the run at the end of the test tears down the app and its server,
            // including when an assertion throws.
            using var run = new AppRun();
            var editor = await OpenUploaderAsync(run, co => co.NavigateToPhotoUploaderPage);
            var uploader = (await run.WaitForPageAsync<MediaUploaderPage>()).Model<MediaUploaderPageViewModel>();

            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Choose picture");
            // The action sheet this raises takes the "Choose picture" answer queued just above, so
            // the answer has to be queued before Execute.
            uploader.AddMedia.Execute(null);
            // Waits until a result is pending under request code 4, which means the picker has
            // been launched; delivering the result earlier would find nothing waiting for it.
            await MediaSteps.Until(() => run.Activity.PendingResults.ContainsKey(4));
            var picked = new Intent();
            // One result carries both pictures: the first URI goes in through NewRawUri and the
            // second through AddItem, as a multi-select pick would return them.
            picked.ClipData = ClipData.NewRawUri("", Uri.Parse("file://" + Photo(run, "a.jpg")));
            picked.ClipData.AddItem(new ClipData.Item(Uri.Parse("file://" + Photo(run, "b.jpg"))));
            // Delivers the result as the OS would; the count is asserted right after with no
            // polling, so the two items are listed by the time this call returns.
            run.Activity.PerformActivityResult(4, Result.Ok, picked);
            Assert.Equal(2, uploader.MediaDisplayList.Count);
            // The contractor shares uploads with the client and none with partners.
            Assert.True(uploader.IsShareSettingsNotAvailableToPartner);

            // The upload command runs on the main thread, where commands that navigate and touch
            // the UI must run.
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));

            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            // The editor captured before opening the uploader is the one that receives the photos
            // when the uploader's page goes away.
            await MediaSteps.Until(() => editor.PhotoAttachmentDisplayList.Count == 2);
            // First throws if no stored file has AssociationId 0, which fails the test rather than
            // comparing against nothing.
            JObject stored = run.Server.Services.GetRequiredService<Store>().Where("files", f => Store.Int(f, "AssociationId") == 0).First();
            // The client and partner settings are compared as one tuple, so a mismatch reports
            // both values together.
            Assert.Equal((MediaVisibilityType.On, MediaVisibilityType.Off), (stored["ClientUserFileVisibilityType"].ToObject<MediaVisibilityType>(), stored["PartnerUserFileVisibilityType"].ToObject<MediaVisibilityType>()));

            // Fresh uploads are not yet attached (no ids of their own), so the carousel opens on the first.
            editor.HandleMediaAttachmentSelected.Execute(editor.PhotoAttachmentDisplayList[1]);
            // The carousel's data is its BindingContext, not a page model. Opening it from the
            // second item must still show both images.
            var carousel = (ImageCarouselDisplayModel)(await run.WaitForPageAsync<ImagesCarouselPage>()).BindingContext;
            Assert.Equal(2, carousel.Images.Count);
        }

        /// <summary>
        /// "plan.pdf" is accepted and listed with no dialog. "plan.exe" lists nothing and shows one
        /// dialog whose text contains the unsupported-types message.
        /// </summary>
        [Theory]
        [InlineData("plan.pdf", new[] { "plan.pdf" }, null)]
        [InlineData("plan.exe", new string[0], "These file types are not supported:")]
        public async Task APickedFileIsAddedWhenTheUploadSettingsAllowItsExtension(string name, string[] listed, string message)
        {
            using var run = new AppRun();
            await OpenUploaderAsync(run, co => co.NavigateToFileUploaderPage);
            var uploader = (await run.WaitForPageAsync<MediaUploaderPage>()).Model<MediaUploaderPageViewModel>();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // Clears dialogs left from sign-in and navigation, so Single below sees only the
            // message this pick causes.
            dialogs.Shown.Clear();

            await MediaSteps.PickFileAsync(uploader, Photo(run, name));

            // For the pdf case the wait ends at count 1 with no dialog needed. For the exe case it
            // ends at count 0 once a dialog has appeared, so the test does not pass before the
            // rejection is shown.
            await MediaSteps.Until(() => uploader.MediaDisplayList.Count == listed.Length && (message == null || dialogs.Shown.Any()));
            Assert.Equal(listed, uploader.MediaDisplayList.Select(f => f.FileAttachmentName));
            if (message != null)
                Assert.Contains(message, dialogs.Shown.Single());
        }

        [Fact]
        public async Task TheCameraAddsPhotosUpToFive()
        {
            using var run = new AppRun();
            await OpenUploaderAsync(run, co => co.NavigateToPhotoUploaderPage);
            var uploader = (await run.WaitForPageAsync<MediaUploaderPage>()).Model<MediaUploaderPageViewModel>();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // Every "Take picture" answer returns the file at this path, so all five shots are the
            // same file.
            CrossMedia.PhotoPath = Photo(run, "site.jpg");
            try
            {
                // Each pass waits for the count to reach the loop number (1 through 5) before
                // adding again, so one camera call never overlaps the next.
                for (int count = 1; count <= 5; count++)
                {
                    dialogs.Answers.Enqueue("Take picture");
                    uploader.AddMedia.Execute(null);
                    await MediaSteps.Until(() => uploader.MediaDisplayList.Count == count);
                }

                // Clears earlier dialogs so the limit message is the only one that can be found.
                dialogs.Shown.Clear();
                // A sixth press must be refused. The list stays at 5 and the only dialog is the
                // limit message.
                uploader.AddMedia.Execute(null);
                await MediaSteps.Until(() => dialogs.Shown.Any());
                Assert.Equal("Limit reached: You can attach up to 5 photos.", dialogs.Shown.Single());
                Assert.Equal(5, uploader.MediaDisplayList.Count);
            }
            finally
            {
                // Reset even on failure, because later tests read this static path.
                CrossMedia.PhotoPath = null;
            }
        }

        [Fact]
        public async Task APhotoTakenInANewChangeOrderAndAFilePickedInItOnceSavedAreListedSavedAndShownWhenItIsOpenedAgain()
        {
            using var run = new AppRun();
            var editor = await OpenUploaderAsync(run, co => co.NavigateToPhotoUploaderPage);
            var uploader = (await run.WaitForPageAsync<MediaUploaderPage>()).Model<MediaUploaderPageViewModel>();
            CrossMedia.PhotoPath = Photo(run, "site.jpg");
            try
            {
                ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Take picture");
                uploader.AddMedia.Execute(null);
                // Waits for UploadMedia to be executable as well as for the item, so the upload
                // below is not skipped as a no-op.
                await MediaSteps.Until(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null));
            }
            finally
            {
                // Reset as soon as the shot is taken; nothing after this uses the camera.
                CrossMedia.PhotoPath = null;
            }
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await MediaSteps.Until(() => editor.FileAndPhotoAttachmentDisplayList.Count == 1);
            // Tapping the element with automation id "saveDraftAction" saves the draft and returns
            // to the change-order list.
            run.Tap("saveDraftAction");

            var list = (await run.WaitForPageAsync<ChangeOrderListPage>()).Model<ChangeOrderListPageViewModel>();
            // The saved draft is looked for by ItemId 4 and must appear before it is opened.
            await MediaSteps.Until(() => list.ChangeOrderList.SelectMany(g => g).Any(r => r.ItemId == 4));
            list.NavigateToChangeOrderDetails.Execute(list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 4));
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            // Reloading must finish without the error screen and with the saved photo in the list,
            // which shows the attachment was stored with the draft.
            await MediaSteps.Until(() => editor.LoadCompleted && editor.FileAndPhotoAttachmentDisplayList.Count == 1 && !editor.ShowErrorScreen);
            // A new uploader page is opened, so its model is read again rather than reusing the
            // first one.
            run.Tap("addFilesAction");
            uploader = (await run.WaitForPageAsync<MediaUploaderPage>()).Model<MediaUploaderPageViewModel>();
            await MediaSteps.PickFileAsync(uploader, Photo(run, "plan.pdf"));
            await MediaSteps.Until(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null));
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await MediaSteps.Until(() => editor.FileAndPhotoAttachmentDisplayList.Count == 2);
            run.Tap("saveDraftAction");

            await run.WaitForPageAsync<ChangeOrderListPage>();
            // The list model captured earlier is reused; the draft is opened again after its
            // second save.
            list.NavigateToChangeOrderDetails.Execute(list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 4));
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await MediaSteps.Until(() => editor.LoadCompleted && editor.FileAndPhotoAttachmentDisplayList.Count == 2);
            // Sorting descending puts true first, so the check expects one photo and one non-photo
            // in any order.
            Assert.Equal(new[] { true, false }, editor.FileAndPhotoAttachmentDisplayList.Select(f => f.IsPhoto).OrderByDescending(p => p));
            Assert.Contains("plan.pdf", editor.FileAndPhotoAttachmentDisplayList.Select(f => f.PrimaryText));
        }

        /// <summary>
        /// Opens the change orders of project 10, adds a new change order, waits for its editor to
        /// finish loading, and runs the command chosen by the caller, such as
        /// NavigateToPhotoUploaderPage. The editor's model is returned for later checks.
        /// </summary>
        private static async Task<AddEditChangeOrderPageViewModel> OpenUploaderAsync(AppRun run, System.Func<AddEditChangeOrderPageViewModel, System.Windows.Input.ICommand> command)
        {
            await run.OpenProjectFeatureAsync("dana@harborline.example", "build-it", 10, MenuItemType.ChangeOrder);
            var list = (await run.WaitForPageAsync<ChangeOrderListPage>()).Model<ChangeOrderListPageViewModel>();
            list.AddChangeOrder.Execute(null);
            var editor = (await run.WaitForPageAsync<AddEditChangeOrderPage>()).Model<AddEditChangeOrderPageViewModel>();
            // The wait above reads IsBusy from the binding context, which is not this page's model,
            // so the editor is acted on once its own load has ended, as a user sees it filled.
            await MediaSteps.Until(() => editor.LoadCompleted);
            // Runs only after LoadCompleted, so the uploader opens from a filled editor, as it
            // would for a user.
            command(editor).Execute(null);
            return editor;
        }

        /// <summary>
        /// Writes three bytes to a file under the temp folder's "jmedia" directory and returns the
        /// full path. It creates the directory if needed and overwrites a file of the same name, so
        /// tests may reuse names. Only the name and extension matter to the checks; "plan.exe" is
        /// written like any other file.
        /// </summary>
        private static string Photo(AppRun run, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "jmedia", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            return path;
        }
    }
}
