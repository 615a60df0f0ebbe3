/*
 * Drives the schedule task details screen end to end, with the app and its server running in
 * process. Each test seeds the server data, signs in, walks from the tasks tab to one task's
 * details, then acts through view-model commands or tapped views. It then polls until the server
 * Store or the screen shows the change. Dated is the usual seed hook. DetailsAsync signs in and
 * hands over to OpenDetailsAsync, which later steps also call on their own after a relaunch or an
 * extra step. Stored reads a task back from the Store by its TaskOID, so a save is checked where
 * it lands rather than in the view model.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Tasks;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Schedule
{
    /// <summary>
    /// xUnit runs test classes in one collection one after another, which these tests need because
    /// they share static state such as UserDialogs.Instance and the recorded downloads.
    /// </summary>
    [Collection("Jobs")]
    public class ScheduleTaskTests
    {
        /// <summary>
        /// The drywall and electrical tasks, assigned to the user, fall in the next days.
        /// </summary>
        internal static void Dated(JObject data)
        {
            // Task 100 keeps its seeded dates and assignments. Every other task gets the same date
            // window and the same two contractor assignees, so those tasks show in the signed-in
            // user's task list.
            foreach (JObject task in data["scheduleTasks"].Where(t => (int)t["TaskOID"] != 100))
            {
                // Dates are taken from today, so the tasks always start two days ahead and finish
                // five days ahead whenever the tests run.
                task["StartDate"] = DateTime.Today.AddDays(2);
                task["FinishDate"] = DateTime.Today.AddDays(5);
                ((JArray)task["TaskAssignmentList"]).Add(JObject.FromObject(new { AssigneeUserId = 2, AssigneeOId = 2, AssigneeType = "Contractor", DisplayName = "Sam Okafor" }));
                ((JArray)task["TaskAssignmentList"]).Add(JObject.FromObject(new { AssigneeUserId = 1, AssigneeOId = 1, AssigneeType = "Contractor", DisplayName = "Dana Reyes" }));
            }
        }

        /// <summary>
        /// Signs in, and from the tasks tab opens the details of a schedule task.
        /// </summary>
        internal static async Task<NewScheduleTaskDetailsPageViewModel> DetailsAsync(AppRun run, string name, string email = "dana@harborline.example", string password = "build-it")
        {
            // Signing in must come first, because OpenDetailsAsync expects the signed-in main tab
            // page.
            await run.SignInAsync<MainTabPage>(email, password);
            return await OpenDetailsAsync(run, name);
        }

        /// <summary>
        /// From the tasks tab of the signed-in app, opens the details of a schedule task.
        /// </summary>
        internal static async Task<NewScheduleTaskDetailsPageViewModel> OpenDetailsAsync(AppRun run, string name)
        {
            var tabs = await run.WaitForPageAsync<MainTabPage>();
            // The tasks tab may appear after the tab page does, so the loop polls for a navigation
            // page rooted at TasksPage before selecting it.
            await ScheduleOpen.Until(() => tabs.Children.Any(p => p is NavigationPage { RootPage: TasksPage }));
            // Switching CurrentPage to that tab selects it the way a tab tap would, before its
            // view model is read.
            tabs.CurrentPage = tabs.Children.First(p => p is NavigationPage { RootPage: TasksPage });
            var tasks = await run.ModelAsync<TasksPage, TasksPageViewModel>();
            // The task list loads asynchronously. Rows are matched on the first label, which holds
            // the task name, and the same row is then passed to the command.
            await ScheduleOpen.Until(() => tasks.TasksDisplayList.Any(t => t.FirstLabelText == name));
            tasks.NavigateToTaskDetails.Execute(tasks.TasksDisplayList.First(t => t.FirstLabelText == name));
            var details = await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
            // Waiting for the details to be visible and not busy means callers read loaded values
            // instead of defaults.
            await ScheduleOpen.Until(() => details.IsScheduleTaskDetailsVisible && !details.IsBusy);
            return details;
        }

        /// <summary>
        /// Looks the task up in the server's scheduleTasks records by TaskOID. Assertions built on
        /// it prove a value was saved, not just shown.
        /// </summary>
        internal static JObject Stored(AppRun run, int taskId) => run.Server.Services.GetRequiredService<Store>().Find("scheduleTasks", "TaskOID", taskId);

        /// <summary>
        /// The rows of the files and photos the details page lists.
        /// </summary>
        internal static DefaultTwoRowDisplay[] Files(AppRun run) =>
            run.CurrentPage.Descendants().OfType<DefaultTwoRowDisplay>().Where(r => r.AutomationId == "displayMediaItemDisplayAction").Distinct().ToArray();

        [Fact]
        public async Task TheDetailsShowTheTaskAndItsFilesWhichOpenAndMarkingItCompleteSavesIt()
        {
            // The seed is Dated plus two 2048 KB files associated with task 101 as PublishedTask,
            // one PDF and one photo.
            using var run = new AppRun(data =>
            {
                Dated(data);
                foreach (var (id, name, photo) in new[] { (60, "panel-plan.pdf", false), (61, "panel.jpg", true) })
                    ((JArray)data["files"]).Add(JObject.FromObject(new { UserFileOId = id, ProjectId = 10, AssociationId = 101, FileAssociationType = "PublishedTask", UserOId = 1, FileAttachmentName = name,
                        FileAttachmentUrl = $"files/{id}/{name}", IsPhoto = photo, SizeKB = 2048, UploadDate = "2026-12-02T09:00:00" }));
            });
            var details = await DetailsAsync(run, "Electrical rough-in");
            // The details name carries a leading number ahead of the task's own name.
            Assert.Equal("2 Electrical rough-in", details.TaskName);
            Assert.Equal(new[] { "1 - Foundation" }, details.ScheduleTaskPredecessorDisplayList.Select(p => p.FirstLabelText));
            // The predecessor's second label begins with its date in short weekday, month and day
            // form.
            Assert.StartsWith("Tue, Sep 01", details.ScheduleTaskPredecessorDisplayList.Single().SecondLabelText);
            Assert.True(details.CanEditScheduleTask);

            // The test first polls the store until task 101 reads 100 percent, then checks that
            // the view model agrees.
            details.MarkTaskComplete.Execute(null);
            await ScheduleOpen.Until(() => (int)Stored(run, 101)["PercentComplete"] == 100);
            Assert.Equal(100, details.PercentComplete);

            // 2048 KB is shown as 2048 / 1024 = "2.00 MB". The rows are sorted by name, so the
            // check does not depend on list order.
            Assert.Equal(new[] { "panel-plan.pdf 2.00 MB", "panel.jpg 2.00 MB" }, Files(run).Select(r => r.PrimaryText + " " + r.DecorationText).OrderBy(n => n));
            // The recorded downloads are cleared so the next wait sees only the download this tap
            // enqueues.
            global::Android.App.DownloadManager.Enqueued.Clear();
            // Tapping the PDF row enqueues a download named after the file. Tapping the photo row
            // instead opens the images carousel.
            Rows.Tap(Files(run).Single(r => r.PrimaryText == "panel-plan.pdf"));
            await ScheduleOpen.Until(() => global::Android.App.DownloadManager.Enqueued.Any(d => d.DestinationSubPath == "panel-plan.pdf"));
            Rows.Tap(Files(run).Single(r => r.PrimaryText == "panel.jpg"));
            await run.WaitForPageAsync<ImagesCarouselPage>();
        }

        [Fact]
        public async Task ATasksCommentsOpenFromItsDetails()
        {
            // Passes Dated as the data hook, so the seed is changed before the app starts.
            using var run = new AppRun(Dated);
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // A device token is registered after sign-in and before the comment thread is opened,
            // where this test later changes the thread's notification setting.
            new FcmListenerService().OnNewToken("device-token-1");
            var details = await OpenDetailsAsync(run, "Electrical rough-in");
            // The comment count sits in parentheses at the end of the link text, and one comment
            // is seeded for this task.
            Assert.EndsWith("(1)", details.ViewCommentsText);

            run.Tap("viewCommentsAction");
            var thread = await run.ModelAsync<ConversationThreadPage, ConversationThreadPageViewModel>();

            // Comments arrive grouped, so the groups are flattened before comparing against the
            // single seeded comment.
            await ScheduleOpen.Until(() => thread.Comments.SelectMany(g => g).Select(c => c.CommentText).SequenceEqual(new[] { "Panel upgrade needs the utility shut-off scheduled." }));
            // Turning notifications off reports which association type the thread belongs to; here
            // it is a published task.
            Assert.Equal(NotificationAssociationType.Publishedtask, await CommunicationsJobsTests.TurnOffNotificationsAsync(run, thread));

            // A comment posted there shows in the task's comment count on return.
            thread.MessageText = "Shut-off is booked for Monday.";
            thread.SendNewMessage.Execute(null);
            await ScheduleOpen.Until(() => thread.Comments.SelectMany(g => g).Count() == 2);
            // The back press has to run on the main thread.
            AppRun.OnMain(run.Activity.OnBackPressed);
            await run.ModelAsync<NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();
            // The details instance polled here is the one captured before leaving, so this checks
            // that the returning page refreshes its count from one to two.
            await ScheduleOpen.Until(() => details.ViewCommentsText.EndsWith("(2)"));
        }

        /// <summary>
        /// The first account has the update permission and the second does not. Both may mark tasks
        /// complete, but the options action shows only with edit rights.
        /// </summary>
        [Theory]
        [InlineData("dana@harborline.example", "build-it", true)]
        [InlineData("sam@harborline.example", "field-day", false)]
        public async Task OnlyTheUpdatePermissionLetsTheTaskBeEditedButBothMayMarkIt(string email, string password, bool canEdit)
        {
            using var run = new AppRun(Dated);
            var details = await DetailsAsync(run, "Drywall", email, password);
            Assert.Equal(canEdit, details.CanEditScheduleTask);
            Assert.True(details.CanMarkScheduleTasksComplete);
            Assert.Equal(canEdit, AppRun.Shows(run.Find("scheduleTaskOptionsAction")));
        }

        [Fact]
        public async Task AFileAttachedFromTheTaskOptionsIsListed()
        {
            using var run = new AppRun(Dated);
            await DetailsAsync(run, "Drywall");
            // The test UserDialogs answers prompts from a queue in order and records every dialog
            // shown. The answer must be queued before the tap opens the action sheet.
            var dialogs = (UserDialogs)UserDialogs.Instance;
            dialogs.Answers.Enqueue("Attach file");
            run.Tap("scheduleTaskOptionsAction");
            var uploader = await run.ModelAsync<MediaUploaderPage, MediaUploaderPageViewModel>();
            // A recorded action sheet is its title, a colon, then its options joined by " | ".
            Assert.Contains("Task options: Edit details | Add predecessor task | Attach file | Attach photo", dialogs.Shown);

            // The file picker is given a real path, so a three-byte file is written under the temp
            // folder first.
            string path = Path.Combine(Path.GetTempPath(), "jschedule", "drywall-spec.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            await Media.MediaSteps.PickFileAsync(uploader, path);
            // The upload is started only once exactly one item is picked and the upload command
            // reports it can run.
            await ScheduleOpen.Until(() => uploader.MediaDisplayList.Count == 1 && uploader.UploadMedia.CanExecute(null));
            AppRun.OnMain(() => uploader.UploadMedia.Execute(null));

            // The upload returns to the details page. Its file rows are polled until the new file
            // appears.
            await run.WaitForPageAsync<NewScheduleTaskDetailsPage>();
            await ScheduleOpen.Until(() => Files(run).Any(r => r.PrimaryText == "drywall-spec.pdf"));
        }

        [Fact]
        public async Task EditingSavesTheNameAndTheWorkDaysAndABlankNameIsRefused()
        {
            using var run = new AppRun(Dated);
            var details = await DetailsAsync(run, "Drywall");
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            Assert.Equal("Drywall", edit.TaskName);

            // A single space counts as a blank name. Task 102, Drywall, must keep its stored name
            // after the refusal.
            edit.TaskName = " ";
            edit.SaveScheduleTask.Execute(null);
            await ScheduleOpen.Until(() => ((UserDialogs)UserDialogs.Instance).Shown.Contains("Oops: Please enter a task name."));
            Assert.Equal("Drywall", (string)Stored(run, 102)["TaskName"]);

            edit.TaskName = "Drywall and tape";
            edit.WorkDays = 6;
            // The finish date is recomputed from the six work days before saving, so the dates
            // stay consistent with WorkDays.
            edit.CalculateFinishDateBasedOnWorkDays.Execute(null);
            edit.SaveScheduleTask.Execute(null);
            await ScheduleOpen.Until(() => (string)Stored(run, 102)["TaskName"] == "Drywall and tape");
            Assert.Equal(6, (int)Stored(run, 102)["WorkDays"]);
        }

        [Fact]
        public async Task AProgressSetOnTheSliderIsSavedAndReadBack()
        {
            using var run = new AppRun(Dated);
            await DetailsAsync(run, "Drywall");
            // The slider value is set on the main thread, then the update action sends it.
            AppRun.OnMain(() => ((Slider)run.Find("percentCompleteSlider")).Value = 40);
            run.Tap("updateTaskProgressAction");
            await ScheduleOpen.Until(() => (int)Stored(run, 102)["PercentComplete"] == 40);

            // The app starts again after the relaunch, so reading 40 afterwards shows the value
            // came back from the store rather than from the earlier view model.
            run.Relaunch();
            var details = await OpenDetailsAsync(run, "Drywall");
            Assert.Equal(40, details.PercentComplete);
            // The label shows the same value with a percent sign.
            Assert.Equal("40%", ((Label)run.Find("percentCompleteDisplay")).Text);
        }

        [Fact]
        public async Task AnEditRefusedForALostPermissionShowsTheMessageOfItsCode()
        {
            using var run = new AppRun(Dated);
            await DetailsAsync(run, "Drywall");
            run.Tap("editScheduleTaskAction");
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            // The signed-in user, UserOId 1, loses all permissions on the server after the edit
            // page is already open. The app still offers the save, and only the server refuses it.
            run.Server.Services.GetRequiredService<Store>().Find("users", "UserOId", 1)["Permissions"] = new JObject();

            edit.TaskName = "Drywall and tape";
            edit.SaveScheduleTask.Execute(null);
            // The dialog title names the refusal, and its text is the message tied to the refusal
            // code. The stored name must stay unchanged.
            await ScheduleOpen.Until(() => ((UserDialogs)UserDialogs.Instance).Shown.Contains("Permission lost: You no longer have permission to update the schedule."));
            Assert.Equal("Drywall", (string)Stored(run, 102)["TaskName"]);
        }
    }
}
