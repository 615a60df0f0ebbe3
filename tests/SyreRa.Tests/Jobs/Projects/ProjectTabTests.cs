/*
 * Covers the projects tab and the main tabs. It checks the grouped project list per user, search,
 * the group filter and whether it survives a relaunch, the rule that one phase stays selected, the
 * tabs each user type gets, and where a client lands. SignInToProjectsAsync and Listed are shared
 * with ProjectOverviewTests. Listed turns the grouped list into one string, so a whole list is
 * compared in a single assertion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xunit;
using static SyreRa.Tests.Jobs.Auth.Poll;

namespace SyreRa.Tests.Jobs.Projects
{
    [Collection("Jobs")]
    public class ProjectTabTests
    {
        /// <summary>
        /// A contractor's projects are grouped by phase; a partner's are grouped under the
        /// builder's name.
        /// </summary>
        [Theory]
        [InlineData("dana@harborline.example", "build-it", "Active: Cedar St Kitchen, Park Residence | Prospect: Hillside ADU")]
        [InlineData("ace@acepower.example", "wire-up", "Harbor Line Builders: Park Residence")]
        public async Task TheProjectsTabListsTheUsersProjects(string email, string password, string expected)
        {
            using var run = new AppRun();
            var model = await SignInToProjectsAsync(run, email, password);

            Assert.Equal(expected, Listed(model));
        }

        /// <summary>
        /// "pa" has only two characters and leaves the full list. "park" narrows to Park Residence,
        /// so the match ignores case.
        /// </summary>
        [Theory]
        [InlineData("park", "Active: Park Residence")]
        [InlineData("pa", "Active: Cedar St Kitchen, Park Residence | Prospect: Hillside ADU")]
        public async Task SearchFiltersByNameFromThreeCharacters(string text, string expected)
        {
            using var run = new AppRun();
            var model = await SignInToProjectsAsync(run, "dana@harborline.example", "build-it");

            model.SearchText = text;
            // The test runs TextChanged itself after setting the text, as the search box does when
            // typed in.
            model.TextChanged.Execute(null);

            // Asserted with no polling, so the list is already filtered when TextChanged returns.
            Assert.Equal(expected, Listed(model));
        }

        [Fact]
        public async Task TheGroupFilterNarrowsTheListAndIsKept()
        {
            using var run = new AppRun();
            var model = await SignInToProjectsAsync(run, "dana@harborline.example", "build-it");
            model.NavigateToFilter.Execute(null);
            var filterPage = await run.WaitForPageAsync<ProjectsFilterPage>();
            var filter = Vm<ProjectsFilterPageViewModel>(filterPage);
            await Until(() => filter.FilterGroups.Count == 2, "phases and groups");

            // FilterGroups[0] holds the phases and FilterGroups[1] the groups; choosing "Remodels"
            // restricts the list to that group.
            filter.AdjustFilters.Execute(filter.FilterGroups[1].Single(g => g.Description == "Remodels"));
            // Popping the filter page returns to the list, which then applies the choice.
            await filterPage.Navigation.PopAsync();

            // The failure message carries the current list to show what was listed instead.
            await Until(() => Listed(model) == "Active: Cedar St Kitchen", "the Remodels group only; listed " + Listed(model));
            run.Relaunch();
            // After a relaunch the old model belongs to the previous launch, so the page's model
            // is read again.
            model = Vm<ProjectsPageViewModel>(await run.WaitForPageAsync<ProjectsPage>());
            await Until(() => Listed(model) == "Active: Cedar St Kitchen", "the group kept after a restart; listed " + Listed(model));
        }

        [Fact]
        public async Task DeselectingTheLastPhaseIsRefused()
        {
            using var run = new AppRun();
            var model = await SignInToProjectsAsync(run, "dana@harborline.example", "build-it");
            model.NavigateToFilter.Execute(null);
            var filter = Vm<ProjectsFilterPageViewModel>(await run.WaitForPageAsync<ProjectsFilterPage>());
            await Until(() => filter.FilterGroups.Count == 2, "phases and groups");
            var phases = filter.FilterGroups[0].ToList();
            // Deselects every selected phase except the first, leaving exactly one selected.
            foreach (var phase in phases.Where(p => p.IsSelected).Skip(1).ToList())
                filter.AdjustFilters.Execute(phase);
            Dialogs.Clear();

            // Deselecting the last selected phase must be refused with the AtLeastOnePhase dialog.
            filter.AdjustFilters.Execute(phases.Single(p => p.IsSelected));

            await UntilDialog("Default_Error_Title", "AtLeastOnePhase");
            // The refusal leaves that one phase selected.
            Assert.Single(phases, p => p.IsSelected);
        }

        /// <summary>
        /// Each user type gets its own tab set. Only the first user has items under the more tab.
        /// </summary>
        [Theory]
        [InlineData("dana@harborline.example", "build-it", "ProjectsPage TimeClockPageNative CommunicationsPage TaskPage MoreTabsPage", "ContactsPage")]
        [InlineData("sam@harborline.example", "field-day", "ProjectsPage TimeClockPageNative CommunicationsPage TaskPage Settings", "")]
        [InlineData("ace@acepower.example", "wire-up", "ProjectsPage CommunicationsPage Settings", "")]
        [InlineData("lee.client@mail.example", "our-house", "ProjectsPage CommunicationsPage Settings", "")]
        public async Task TheMainTabsFollowTheUserType(string email, string password, string tabs, string moreItems)
        {
            using var run = new AppRun();
            var page = (MainTabPage)await run.SignInAsync<MainTabPage>(email, password);

            // Waits until every named tab has a child page, so a partial tab list is not compared.
            await Until(() => page.Model.TabPageNames.Any() && page.Children.Count == page.Model.TabPageNames.Count, "tabs");
            Assert.Equal(tabs, string.Join(" ", page.Model.TabPageNames));
            Assert.Equal(moreItems, string.Join(" ", page.Model.MoreItems));
        }

        [Fact]
        public async Task AClientWithSeveralProjectsGetsTheClientListAndTheScheduleViewItsPermissionsGive()
        {
            // A fresh run per pass makes the client (user 3) a client of the second project too.
            // Park Residence then opens the calendar schedule and Cedar St Kitchen the task
            // schedule.
            foreach (var (project, view) in new[] { ("Park Residence", typeof(ScheduleCalendarPage)), ("Cedar St Kitchen", typeof(NewScheduleTasksPage)) })
            {
                using var run = new AppRun(d => d["projects"][1]["ClientIds"] = new JArray(3));
                var tabs = (MainTabPage)await run.SignInAsync<MainTabPage>("lee.client@mail.example", "our-house");
                await Until(() => tabs.Model.TabPageNames.Any() && tabs.Children.Count == tabs.Model.TabPageNames.Count, "tabs");
                Assert.Equal("ProjectsPage CommunicationsPage Settings", string.Join(" ", tabs.Model.TabPageNames));
                var model = Vm<ProjectsPageViewModel>(await run.WaitForPageAsync<ProjectsPage>());
                await Until(() => model.Projects.Any(), "projects listed");
                Assert.Equal("Harbor Line Builders: Cedar St Kitchen, Park Residence", Listed(model));
                // A client sees no approval, overdue or update badges on any project.
                Assert.All(model.Projects.SelectMany(g => g), p => Assert.Equal(0, p.TotalApprovalsCount + p.TotalOverdueCount + p.TotalUpdateCount));

                model.NavigateToProjectDetails.Execute(model.Projects.SelectMany(g => g).Single(p => p.ProjectName == project));
                var overview = Vm<ProjectOverviewPageViewModel>(await run.WaitForPageAsync<ProjectOverviewPage>());
                await Until(() => overview.MenuItems.Any(m => m.MenuItemType == MenuItemType.Schedule), "menu");
                overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == MenuItemType.Schedule));
                // Polls until the current page is exactly the expected schedule type, since
                // navigation finishes after Execute returns.
                await Until(() => run.CurrentPage?.GetType() == view, view.Name + " for " + project);
            }
        }

        [Fact]
        public async Task AClientWithOneProjectOpensOnItsOverview()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("lee.client@mail.example", "our-house");

            var overview = await run.WaitForPageAsync<ProjectOverviewPage>();

            // With only one project, the client lands on its overview without choosing it.
            Assert.Equal("Park Residence", Vm<ProjectOverviewPageViewModel>(overview).ProjectBasicInfo.Name);
        }

        /// <summary>
        /// Signs in and waits for the projects tab's list.
        /// </summary>
        internal static async Task<ProjectsPageViewModel> SignInToProjectsAsync(AppRun run, string email, string password)
        {
            await run.SignInAsync<MainTabPage>(email, password);
            var model = Vm<ProjectsPageViewModel>(await run.WaitForPageAsync<ProjectsPage>());
            // The list fills after the page appears, so callers get a model with projects already
            // loaded.
            await Until(() => model.Projects.Any(), "projects listed");
            return model;
        }

        /// <summary>
        /// The list as the page shows it: "group: name, name | group: name".
        /// </summary>
        internal static string Listed(ProjectsPageViewModel model) =>
            string.Join(" | ", model.Projects.Select(g => g.Key + ": " + string.Join(", ", g.Select(p => p.ProjectName))));
    }
}
