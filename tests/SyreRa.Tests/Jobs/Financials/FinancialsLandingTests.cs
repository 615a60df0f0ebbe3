/*
 * Checks a project's financials landing page: the totals on its summary and budget tabs, and that
 * losing the view permission takes the user out of it. Both tests open the Budget feature through
 * OpenFeatureAsync and reach each tab's view model through the binding context of its templated
 * view.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials;
using SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Api;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Initializers;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xunit;

namespace SyreRa.Tests.Jobs.Financials
{
    [Collection("Jobs")]
    public class FinancialsLandingTests
    {
        [Fact]
        public async Task TheSummaryAndBudgetTabsShowTotalsFromTheProjectsBudgetLines()
        {
            using var run = new AppRun();
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Budget);

            var landing = await run.ModelAsync<ProjectFinancialsLandingPage, ProjectFinancialsLandingPageViewModel>();
            // Tabs are added after the page opens, so the test waits for them before reading.
            await FinancialsRun.Until(() => landing.TabsList.Count > 0);
            Assert.Equal("Budget", landing.TabsList.Last().TabHeader);
            var summary = (ProjectFinancialsSummaryViewModel)((Xamarin.Forms.BindableObject)landing.TabsList[0].TemplatedView).BindingContext;
            var budget = (ProjectFinancialsBudgetViewModel)((Xamarin.Forms.BindableObject)landing.TabsList[1].TemplatedView).BindingContext;
            // The budget list's two groups are awaited before any totals are read from either tab.
            await FinancialsRun.Until(() => budget.BudgetLineItemsList.Count == 2);

            // The total price is the 450000 base plus 640 and 400, giving 451040.
            Assert.Equal(450000m + 640m + 400m, summary.TotalPrice);
            Assert.Equal(90000m, summary.TotalPayments);
            var lines = budget.BudgetLineItemsList.SelectMany(g => g).ToDictionary(l => l.FirstColumnText);
            // Keys follow the rows' order across the flattened groups, with the Total row first.
            Assert.Equal(new[] { "Total", "Electrical", "Framing" }, lines.Keys);
            Assert.Equal(58250.5m, lines["Framing"].ThirdColumnPrimaryValue);
            Assert.Equal(88000m, lines["Total"].SecondColumnPrimaryValue);
            // The Total row's third column secondary value is the remainder: 88000 - 58250.5 -
            // 23000 = 6749.5.
            Assert.Equal(88000m - 58250.5m - 23000m, lines["Total"].ThirdColumnSecondaryValue);
        }

        [Fact]
        public async Task AUserWhoLosesTheViewFinancialsPermissionIsTurnedBackToTheProject()
        {
            using var run = new AppRun();
            await run.OpenFeatureAsync("dana@harborline.example", "build-it", "Park Residence", MenuItemType.Budget);
            await run.ModelAsync<ProjectFinancialsLandingPage, ProjectFinancialsLandingPageViewModel>();

            // The permission is removed on the server, then UpdatePermissions is called directly
            // so the app fetches the change at once.
            run.Server.Services.GetRequiredService<Store>().Find("users", "UserOId", 1)["Permissions"]["CanViewFinancials"] = false;
            await CoreInitializer.Container.Resolve<IPermissionsHelper>().UpdatePermissions();

            await run.WaitForPageAsync<ProjectOverviewPage>();
            // The financials page must be gone from the whole stack, not just hidden under the
            // overview.
            Assert.DoesNotContain(run.PagesOnScreen(), p => p is ProjectFinancialsLandingPage);
        }
    }
}
