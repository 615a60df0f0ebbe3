/*
 * Checks the pages the app shows in web views. Each project area must get a URL on the test
 * server's own address that ends in a URL-encoded redirect to that area's mobile page. Job logs
 * are refused on an estimate project. The attach-photo, community and CEO dashboard pages must get
 * their URLs. AppRun takes an optional callback that edits the seed JSON before the run starts.
 * AddMenuItems is such a callback and adds the project menu entries these areas need.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs.CeoDashboard;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.Settings;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Media
{
    [Collection("Jobs")]
    public class WebViewTests
    {
        /// <summary>
        /// Adds the project menu items the sample data leaves out.
        /// </summary>
        private static void AddMenuItems(JObject data)
        {
            // Edits the first contractor's ProjectMenu and adds one entry per area, with
            // MenuItemType and Name both set to the same text.
            var menu = (JArray)data["contractors"][0]["ProjectMenu"];
            foreach (string item in new[] { "Files", "JobLog", "Warranty", "PartnerMyTasks" })
                menu.Add(new JObject { ["MenuItemType"] = item, ["Name"] = item });
        }

        private static string Expected(AppRun run, string path) => "redirectTo=" + WebUtility.UrlEncode(run.Server.Urls.First() + "/mobile/" + path);

        /// <summary>
        /// Each case names the view-model property that holds the URL. The property is read by
        /// reflection, since every page's model is a different type. The last case signs in as a
        /// partner, whose path is under "partner/".
        /// </summary>
        [Theory]
        [InlineData("dana@harborline.example", "build-it", MenuItemType.Files, "FilesListPageUrl", "shared/files.aspx?projectoid=10")]
        [InlineData("dana@harborline.example", "build-it", MenuItemType.JobLog, "JobLogListPageUrl", "shared/jobloglist.aspx?projectoid=10")]
        [InlineData("dana@harborline.example", "build-it", MenuItemType.Questions, "QuestionListPageUrl", "shared/questionlist.aspx?projectoid=10")]
        [InlineData("dana@harborline.example", "build-it", MenuItemType.ToDo, "ToDoListPageUrl", "shared/todolist.aspx?projectoid=10")]
        [InlineData("dana@harborline.example", "build-it", MenuItemType.Warranty, "WarrantyListPageUrl", "shared/warrantylist.aspx?projectoid=10")]
        [InlineData("ace@acepower.example", "wire-up", MenuItemType.PartnerMyTasks, "MyTasksPageUrl", "partner/WorkItemList.aspx?projectoid=10")]
        public async Task AProjectAreaOpensItsPageOnThisMachinesServer(string email, string password, MenuItemType item, string urlProperty, string path)
        {
            using var run = new AppRun(AddMenuItems);
            await run.OpenProjectFeatureAsync(email, password, 10, item);

            // CurrentPage can still be the previous page while navigation runs, so the wait lasts
            // until the page's model has the named property.
            await MediaSteps.Until(() => run.CurrentPage is IBaseAppView view && view.Model?.GetType().GetProperty(urlProperty) != null);
            object model = ((IBaseAppView)run.CurrentPage).Model;
            string url = (string)model.GetType().GetProperty(urlProperty).GetValue(model);
            // The URL must be on this run's server and end with the redirect. The segment between
            // the two is not checked.
            Assert.StartsWith(run.Server.Urls.First() + "/", url);
            Assert.EndsWith(Expected(run, path), url);
        }

        [Fact]
        public async Task JobLogsOfAnEstimateAreRefused()
        {
            // Sets the first project's status to "Estimate" along with the added menu items, so
            // opening JobLog is refused.
            using var run = new AppRun(data => { AddMenuItems(data); data["projects"][0]["Status"] = "Estimate"; });
            var dialogs = (UserDialogs)UserDialogs.Instance;
            dialogs.Shown.Clear();
            await run.OpenProjectFeatureAsync("dana@harborline.example", "build-it", 10, MenuItemType.JobLog);

            await MediaSteps.Until(() => dialogs.Shown.Any());
            // EndsWith allows anything the shown text carries before the message itself.
            Assert.EndsWith("This feature is not available for estimate projects.", dialogs.Shown.Single());
        }

        [Fact]
        public async Task AttachPhotoOpensTheUploadPageOfTheProject()
        {
            using var run = new AppRun();
            await run.OpenProjectFeatureAsync("dana@harborline.example", "build-it", 10, MenuItemType.Media);
            var labels = (await run.WaitForPageAsync<NewMediaLabelsPage>()).Model<NewMediaLabelsPageViewModel>();

            labels.NavigateToAttachPhotos.Execute(null);

            var attach = (await run.WaitForPageAsync<AttachPhotoWebViewPage>()).Model<AttachPhotoPageViewModel>();
            // The upload URL ends with an empty lid= value.
            Assert.EndsWith(Expected(run, "shared/uploadphoto.aspx?projectOID=10&return=nativephotos&lid="), attach.UploadPhotosUrl);
        }

        [Fact]
        public async Task CommunityAndTheCeoDashboardOpenFromSettings()
        {
            // Community access is seeded with a relative URL and the flag to open it in a web
            // view.
            using var run = new AppRun(data => data["contractors"][0]["CommunitySettings"] = new JObject
            {
                ["UserHasAccessToCommunity"] = true, ["CommunityUrl"] = "community/home.aspx", ["ShouldOpenInWebView"] = true
            });
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var tabs = (MainTabPage)run.PagesOnScreen().OfType<MainTabPage>().First();
            // The settings tab may not exist right after sign-in, so the wait lasts until a tab's
            // root page is the settings page; then that tab is selected.
            await MediaSteps.Until(() => tabs.Children.Any(c => c is NavigationPage n && n.RootPage is AppSettingsPage));
            tabs.CurrentPage = tabs.Children.First(c => c is NavigationPage n && n.RootPage is AppSettingsPage);
            var settings = (await run.WaitForPageAsync<AppSettingsPage>()).Model<AppSettingsPageViewModel>();

            // Waits for the command to become executable and for the page to stop being busy, so
            // Execute is not ignored.
            await MediaSteps.Until(() => settings.NavigateToCommunityPage.CanExecute(null) && !settings.IsBusy);
            settings.NavigateToCommunityPage.Execute(null);
            var community = (await run.WaitForPageAsync<CommunityWebViewPage>()).Model<CommunityWebViewPageViewModel>();
            // The community URL is the server address joined to "/mobile/" and the configured
            // relative URL, with no redirect wrapper.
            Assert.Equal(run.Server.Urls.First() + "/mobile/community/home.aspx", community.CommunityPageUrl);

            // Pops back to settings so the dashboard opens from the same page.
            await tabs.CurrentPage.Navigation.PopAsync();
            settings.NavigateToPerformancePage.Execute(null);
            var dashboard = (await run.WaitForPageAsync<CeoDashboardPage>()).Model<CeoDashboardPageViewModel>();
            // Unlike the other pages, the dashboard's redirect target is a relative path with no
            // server address.
            Assert.EndsWith("redirectTo=" + WebUtility.UrlEncode("co/dashboard?appType=mobile"), dashboard.CeoDashboardUrl);
        }
    }
}
