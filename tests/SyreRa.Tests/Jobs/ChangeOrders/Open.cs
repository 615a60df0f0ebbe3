using System.Linq;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    /// <summary>
    /// The way a user reaches a project's features: the projects tab, the project, its menu.
    /// </summary>
    internal static class Open
    {
        /// <summary>
        /// The view model behind a page.
        /// </summary>
        public static T Vm<T>(Xamarin.Forms.Page page) => (T)((SyreRa.UI.Entities.Interfaces.IBaseAppView)page).Model;

        public static async Task<ProjectOverviewPage> ProjectAsync(AppRun run, int projectId)
        {
            await run.WaitForPageAsync<SyreRa.UI.Pages.MainTabPage>();
            if (run.PagesOnScreen().OfType<ProjectOverviewPage>().Any())
                return await run.WaitForPageAsync<ProjectOverviewPage>();
            var projects = await run.WaitForPageAsync<ProjectsPage>();
            var vm = Vm<ProjectsPageViewModel>(projects);
            // Signed in after another user, the list can show a project while it loads, and a tap
            // then does nothing: wait until it has loaded.
            for (int i = 0; i < 100 && (vm.IsBusy || !vm.Projects.SelectMany(g => g).Any(p => p.ProjectId == projectId)); i++) await Task.Delay(100);
            vm.NavigateToProjectDetails.Execute(vm.Projects.SelectMany(g => g).First(p => p.ProjectId == projectId));
            return await run.WaitForPageAsync<ProjectOverviewPage>();
        }

        public static async Task FeatureAsync(AppRun run, int projectId, MenuItemType type)
        {
            var overview = await ProjectAsync(run, projectId);
            var vm = Vm<ProjectOverviewPageViewModel>(overview);
            for (int i = 0; i < 100 && !vm.MenuItems.Any(m => m.MenuItemType == type); i++) await Task.Delay(100);
            vm.NavigateToProjectFeature.Execute(vm.MenuItems.First(m => m.MenuItemType == type));
        }

        /// <summary>
        /// Runs a view model command as the page's binding would and waits for the page it opens.
        /// </summary>
        public static async Task<TPage> TapAsync<TPage>(AppRun run, System.Windows.Input.ICommand command, object parameter = null) where TPage : Xamarin.Forms.Page
        {
            command.Execute(parameter);
            return await run.WaitForPageAsync<TPage>();
        }

        /// <summary>
        /// What the app's dialogs showed, as "title: message".
        /// </summary>
        public static System.Collections.Generic.List<string> Shown => ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Shown;

        /// <summary>
        /// Waits until the condition holds (or a few seconds pass) and gives it.
        /// </summary>
        public static async Task<bool> WaitAsync(System.Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) await Task.Delay(100);
            return condition();
        }

        public static async Task<ChangeOrderListPage> ChangeOrderListAsync(AppRun run, int projectId)
        {
            await FeatureAsync(run, projectId, MenuItemType.ChangeOrder);
            return await run.WaitForPageAsync<ChangeOrderListPage>();
        }
    }
}
