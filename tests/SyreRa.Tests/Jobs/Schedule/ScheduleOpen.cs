using System;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.Schedule
{
    /// <summary>
    /// The steps the schedule and task jobs share: a page's view model once it has loaded, and the
    /// way a user reaches a project's schedule (projects tab, project, menu).
    /// </summary>
    internal static class ScheduleOpen
    {
        /// <summary>
        /// Waits for a <typeparamref name="TPage"/> on screen whose view model has loaded.
        /// </summary>
        public static async Task<TModel> ModelAsync<TPage, TModel>(this AppRun run) where TPage : Page
        {
            var page = await run.WaitForPageAsync<TPage>();
            var model = (TModel)((IBaseAppView)page).Model;
            await Until(() => !((MvvmHelpers.BaseViewModel)(object)model).IsBusy);
            return model;
        }

        public static Task Until(Func<bool> condition, int seconds = 20) => AppRun.Until(condition, seconds: seconds);

        /// <summary>
        /// Signs in, then opens the project's schedule.
        /// </summary>
        public static async Task ScheduleAsync(this AppRun run, int projectId, string email = "dana@harborline.example", string password = "build-it")
        {
            await run.SignInAsync<MainTabPage>(email, password);
            await run.OpenScheduleAsync(projectId);
        }

        /// <summary>
        /// From the projects tab, opens the project and taps Schedule in its menu; a client with one
        /// project starts on its overview.
        /// </summary>
        public static async Task OpenScheduleAsync(this AppRun run, int projectId)
        {
            await Until(() => run.CurrentPage is ProjectsPage or ProjectOverviewPage);
            if (run.CurrentPage is ProjectsPage)
            {
                var projects = await run.ModelAsync<ProjectsPage, ProjectsPageViewModel>();
                await Until(() => projects.Projects.SelectMany(g => g).Any(p => p.ProjectId == projectId));
                projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).First(p => p.ProjectId == projectId));
            }
            var overview = await run.ModelAsync<ProjectOverviewPage, ProjectOverviewPageViewModel>();
            await Until(() => overview.MenuItems.Any(m => m.MenuItemType == MenuItemType.Schedule));
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == MenuItemType.Schedule));
        }
    }
}
