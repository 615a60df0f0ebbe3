using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using SyreRa.Android.Platform;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.Media
{
    /// <summary>
    /// The steps the media and web-view jobs share: the page's view model, waiting for what it
    /// shows, and opening a project's feature from its overview.
    /// </summary>
    internal static class MediaSteps
    {
        public static T Model<T>(this Page page) => (T)((IBaseAppView)page).Model;

        public static Task Until(Func<bool> condition, int seconds = 20) => AppRun.Until(condition, seconds: seconds);

        /// <summary>
        /// Signs in, opens the project from the projects tab and taps its menu item.
        /// </summary>
        public static async Task OpenProjectFeatureAsync(this AppRun run, string email, string password, int projectId, MenuItemType item)
        {
            await run.SignInAsync<MainTabPage>(email, password);
            var projects = (await run.WaitForPageAsync<ProjectsPage>()).Model<ProjectsPageViewModel>();
            await Until(() => projects.Projects.SelectMany(g => g).Any(p => p.ProjectId == projectId));
            projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).First(p => p.ProjectId == projectId));
            var overview = (await run.WaitForPageAsync<ProjectOverviewPage>()).Model<ProjectOverviewPageViewModel>();
            await Until(() => overview.MenuItems.Any(m => m.MenuItemType == item));
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == item));
        }

        /// <summary>
        /// Taps the uploader's add, then picks the file at the path in the file picker it starts.
        /// </summary>
        public static async Task PickFileAsync(MediaUploaderPageViewModel uploader, string path)
        {
            Context.StartedActivities.Clear();
            uploader.AddMedia.Execute(null);
            await Until(() => Context.StartedActivities.Any(i => i.Component?.ClassName?.EndsWith("FilePickerActivity") == true));
            var picker = new FilePickerActivity { Intent = Context.StartedActivities.Last() };
            picker.PerformCreate(null);
            picker.PerformActivityResult(1, global::Android.App.Result.Ok, new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("file://" + path)));
        }
    }
}
