using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers;
using SyreRa.Components.Tabs;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.Financials
{
    /// <summary>
    /// Reaches a project's feature as a user does: sign in, pick the project on the projects tab,
    /// then tap the feature's tile on the project overview.
    /// </summary>
    internal static class FinancialsRun
    {
        public static async Task OpenFeatureAsync(this AppRun run, string email, string password, string project, MenuItemType feature)
        {
            await run.SignInAsync<MainTabPage>(email, password);
            var projects = await run.ModelAsync<ProjectsPage, ProjectsPageViewModel>();
            await Until(() => projects.Projects.SelectMany(g => g).Any(p => p.ProjectName == project));
            projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).First(p => p.ProjectName == project));
            var overview = await run.ModelAsync<ProjectOverviewPage, ProjectOverviewPageViewModel>();
            await Until(() => overview.MenuItems.Any(m => m.MenuItemType == feature));
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == feature));
        }

        /// <summary>
        /// Waits for the page and for its view model to finish loading, then gives the view model.
        /// </summary>
        public static async Task<TModel> ModelAsync<TPage, TModel>(this AppRun run) where TPage : Page
        {
            var model = (TModel)((IBaseAppView)await run.WaitForPageAsync<TPage>()).Model;
            await Until(() => !(model is BaseViewModel { IsBusy: true }));
            return model;
        }

        /// <summary>
        /// Taps the tab header with the text on the current page.
        /// </summary>
        public static void TapTab(this AppRun run, string header)
        {
            TabHeader tab = Headers(run.CurrentPage).First(h => h.HeaderText == header);
            ((TapGestureRecognizer)tab.GestureRecognizers[0]).SendTapped(tab);
        }

        static IEnumerable<TabHeader> Headers(Element root) => root is TabHeader header
            ? new[] { header }
            : ((IElementController)root).LogicalChildren.SelectMany(Headers);

        /// <summary>
        /// Waits until the condition holds.
        /// </summary>
        public static Task Until(Func<bool> condition, int seconds = 20) => AppRun.Until(condition, seconds: seconds);
    }
}
