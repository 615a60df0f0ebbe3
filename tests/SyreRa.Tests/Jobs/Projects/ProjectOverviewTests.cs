/*
 * Covers the project overview: its menu and badges, feature flags reaching the project, refusals
 * on an estimate, the info page with its dates and clients, client contacts reached from the info
 * page, and purchase order history. Tests sign in through ProjectTabTests' helpers. Poll's Until,
 * UntilDialog and Dialogs are imported statically. OpenProjectAsync opens a project by name and
 * waits for its menu, and the test then acts on that page's view model. InHeaderOrFooter finds
 * elements in a list's header or footer, which the list does not expose as children.
 */
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews.MainTabs.Contacts;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages.MainTabs.Projects.ToDosAndWarranty;
using Xamarin.Forms;
using Xunit;
using static SyreRa.Tests.Jobs.Auth.Poll;
using static SyreRa.Tests.Jobs.Projects.ProjectTabTests;

namespace SyreRa.Tests.Jobs.Projects
{
    [Collection("Jobs")]
    public class ProjectOverviewTests
    {
        /// <summary>
        /// Park Residence must show one change order awaiting approval and one overdue to-do; Cedar
        /// St Kitchen shows zero for both.
        /// </summary>
        [Theory]
        [InlineData("Park Residence", 1, 1)]
        [InlineData("Cedar St Kitchen", 0, 0)]
        public async Task TheOverviewShowsTheMenuWithItsBadges(string project, int awaitingApproval, int overdueToDos)
        {
            using var run = new AppRun();
            var overview = await OpenProjectAsync(run, "dana@harborline.example", "build-it", project);

            // The exact menu, in order, joined with spaces.
            Assert.Equal("Info Schedule To-Do's Change Orders Messages Questions Selections Photos Financials Purchase Orders Budgeted Hours", string.Join(" ", overview.MenuItems.Select(m => m.Name)));
            // Badge counts can fill in after the menu appears, so they are polled instead of
            // asserted once.
            await Until(() => overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.ChangeOrder).UpcomingCount == awaitingApproval
                && overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.ToDo).OverDueCount == overdueToDos, "badge counts");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task FeatureFlagsAndTheReleaseToggleReachTheProject(bool enabled)
        {
            // Sets the cost-to-complete release toggle and contractor feature 12 to the same
            // value, so both outcomes are checked together.
            using var run = new AppRun(data =>
            {
                data["releaseToggles"].Single(t => (string)t["Name"] == "cost-to-complete")["IsEnabled"] = enabled;
                data["contractors"][0]["Features"].Single(f => (int)f["FeatureId"] == 12)["IsEnabled"] = enabled;
            });
            await OpenProjectAsync(run, "dana@harborline.example", "build-it", "Park Residence");

            var persisted = CoreInitializer.Container.Resolve<IPersistedDataWrapper>();
            // The default passed to GetObject is the opposite of the expected value, so the poll
            // only succeeds once the toggle has actually been stored.
            await Until(() => persisted.GetObject("IsCostToCompleteEnabledKey", !enabled) == enabled, "cost-to-complete toggle");
            // Change orders are visible on the project exactly when feature 12 is enabled.
            Assert.Equal(enabled, CoreInitializer.Container.Resolve<ICurrentProjectHelper>().IsProjectChangeOrdersVisible);
        }

        [Theory]
        [InlineData(MenuItemType.Warranty)]
        [InlineData(MenuItemType.JobLog)]
        public async Task WarrantyAndJobLogAreUnavailableOnAnEstimate(MenuItemType type)
        {
            // Makes project 12 an estimate and adds the area under test to the menu, so its item
            // exists to be tapped.
            using var run = new AppRun(data =>
            {
                data["projects"].Single(p => (int)p["ProjectId"] == 12)["Status"] = "Estimate";
                ((JArray)data["contractors"][0]["ProjectMenu"]).Add(new JObject { ["MenuItemType"] = type.ToString(), ["Name"] = type.ToString() });
            });
            var overview = await OpenProjectAsync(run, "dana@harborline.example", "build-it", "Hillside ADU");
            // Clears earlier dialogs so the wait below matches only the refusal.
            Dialogs.Clear();

            overview.NavigateToProjectFeature.Execute(overview.MenuItems.Single(m => m.MenuItemType == type));

            await UntilDialog("Oops_Error_Title", "Feature_Unvailable_For_Project");
            // The app stays on the overview after the refusal.
            Assert.IsType<ProjectOverviewPage>(run.CurrentPage);
        }

        [Fact]
        public async Task WarrantyOpensOnAProjectUnderWay()
        {
            using var run = new AppRun(data =>
                ((JArray)data["contractors"][0]["ProjectMenu"]).Add(new JObject { ["MenuItemType"] = "Warranty", ["Name"] = "Warranty" }));
            var overview = await OpenProjectAsync(run, "dana@harborline.example", "build-it", "Park Residence");

            overview.NavigateToProjectFeature.Execute(overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.Warranty));

            await run.WaitForPageAsync<WarrantyListPage>();
        }

        [Fact]
        public async Task ProjectInfoShowsTheAddressClientsAndMilestonesInTheUsersDateFormat()
        {
            // With DateFormat "Format2", finish dates read as day then short month, such as "25
            // Sep".
            using var run = new AppRun(d => d["users"][0]["DateFormat"] = "Format2");
            var overview = await OpenProjectAsync(run, "dana@harborline.example", "build-it", "Park Residence");

            overview.NavigateToProjectFeature.Execute(overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.Info));
            var info = Vm<NewProjectInfoPageViewModel>(await run.WaitForPageAsync<NewProjectInfoPage>());
            // Milestones and clients load separately, so both are awaited before any assertion.
            await Until(() => info.ProjectMilestones.Count == 2 && info.Clients != null, "info and milestones");

            Assert.Equal("12 Alder Way,", info.Address1);
            Assert.Equal("Portland, OR 97201", info.Address2);
            // Only the first word of each client's display name is compared.
            Assert.Equal(new[] { "Lee" }, info.Clients.Select(c => c.DisplayName.Split(' ')[0]));
            Assert.Equal(new[] { "Foundation", "Drywall" }, info.ProjectMilestones.Select(m => m.Name));
            Assert.Equal(new[] { "25 Sep", "23 Dec" }, info.ProjectMilestones.Select(m => m.FinishDate));
        }

        [Fact]
        public async Task AClientRowOnEachProjectsInfoOpensThatClientsContactWithItsPhoneNumbers()
        {
            // Adds client user 5 and contact 3 linked to that user, gives the contacts at indexes
            // 1 and 2 a mobile number each (PhoneId 6 and 7), and sets the second project's client
            // to user 5.
            using var run = new AppRun(d =>
            {
                ((JArray)d["users"]).Add(new JObject { ["UserOId"] = 5, ["Email"] = "jo@wells.example", ["ContractorId"] = 1, ["CoConUserType"] = "Client", ["FirstName"] = "Jo", ["LastName"] = "Wells" });
                ((JArray)d["contacts"]).Add(new JObject { ["ContactId"] = 3, ["ContractorId"] = 1, ["FirstName"] = "Jo", ["LastName"] = "Wells", ["BelroVikUserOId"] = 5, ["Email1"] = "jo@wells.example" });
                foreach (var (contact, phone) in new[] { (1, "503-555-0177"), (2, "503-555-0188") })
                    d["contacts"][contact]["PhoneNumberList"] = JArray.FromObject(new[] { new { PhoneId = 5 + contact, PhoneNumber = phone, PhoneTypeId = 1, PhoneTypeText = "Mobile" } });
                d["projects"][1]["ClientIds"] = new JArray(5);
            });
            var projects = await SignInToProjectsAsync(run, "dana@harborline.example", "build-it");
            // Each project's info page must lead to its own client, with that client's email and
            // first phone number.
            foreach (var (project, client, email, phone) in new[] { ("Park Residence", "Lee", "lee.client@mail.example", "503-555-0177"), ("Cedar St Kitchen", "Jo", "jo@wells.example", "503-555-0188") })
            {
                await AppRun.TapWhenEnabledAsync(projects.NavigateToProjectDetails, projects.Projects.SelectMany(g => g).Single(p => p.ProjectName == project));
                var overview = Vm<ProjectOverviewPageViewModel>(await run.WaitForPageAsync<ProjectOverviewPage>());
                await Until(() => overview.MenuItems.Any(), "menu");
                await AppRun.TapWhenEnabledAsync(overview.NavigateToProjectFeature, overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.Info));
                await run.WaitForPageAsync<NewProjectInfoPage>();
                View row = null;
                // The info page shows the project opened before until this one's have loaded.
                await Until(() => (row = ((Layout<View>)InHeaderOrFooter(run, "clientList")).Children.OfType<DefaultTwoRowDisplay>().FirstOrDefault(c => c.PrimaryText?.StartsWith(client) == true)?.Content) != null, client + "'s row");

                // Fires the row's first tap recognizer on the main thread, as a user's tap would.
                AppRun.OnMain(() => ((TapGestureRecognizer)row.GestureRecognizers[0]).SendTapped(row));

                var contact = Vm<ContactDetailsPageViewModel>(await run.WaitForPageAsync<ContactDetailsPage>());
                await Until(() => contact.CurrentContact?.PrimaryEmail == email, project + "'s client " + email);
                // The phone is read from the element named "phone1Display" on the contact page.
                await Until(() => run.CurrentPage.FindByName<ContactInformationRow>("phone1Display").DetailText == phone, email + "'s phone " + phone);
                // Three back presses leave the contact, info and overview pages and return to the
                // project list for the next pass.
                for (int i = 0; i < 3; i++)
                    AppRun.OnMain(run.Activity.OnBackPressed);
                await run.WaitForPageAsync<ProjectsPage>();
            }
        }

        [Fact]
        public async Task APurchaseOrdersHistoryListsItsEvents()
        {
            using var run = new AppRun();
            var overview = await OpenProjectAsync(run, "dana@harborline.example", "build-it", "Park Residence");
            overview.NavigateToProjectFeature.Execute(overview.MenuItems.Single(m => m.MenuItemType == MenuItemType.PurchaseOrders));
            var orders = Vm<PurchaseOrdersPageViewModel>(await run.WaitForPageAsync<PurchaseOrdersPage>());
            await Until(() => orders.PurchaseOrdersDisplayList.Any(), "purchase orders");

            orders.NavigateToPurchaseOrderDetails.Execute(orders.PurchaseOrdersDisplayList.SelectMany(g => g).First(o => o.ItemId == 1));
            var details = Vm<PurchaseOrderDetailsPageViewModel>(await run.WaitForPageAsync<PurchaseOrderDetailsPage>());
            details.NavigateToPurchaseOrderHistory.Execute(null);
            var history = Vm<EventHistoryPageViewModel>(await run.WaitForPageAsync<EventHistoryPage>());

            await Until(() => history.EventHistoryDisplayList.Any(), "events");
            // Exactly one event is listed, with this text.
            Assert.Equal(new[] { "Purchase order released" }, history.EventHistoryDisplayList.Select(e => e.PrimaryText));
        }

        /// <summary>
        /// The element under <paramref name="automationId"/> in the header or footer of the page's
        /// list, which the list does not count among its children.
        /// </summary>
        internal static Element InHeaderOrFooter(AppRun run, string automationId)
        {
            // A depth-first search through logical children. It returns the first element whose
            // AutomationId equals id and returns null for a null start, such as a list with no
            // header.
            static Element Find(Element e, string id) => e?.AutomationId == id ? e : e == null ? null
                : ((IElementController)e).LogicalChildren.Select(c => Find(c, id)).FirstOrDefault(f => f != null);
            // Takes the first ListView, in logical-tree order, on the topmost page on screen.
            ListView list = run.PagesOnScreen().Last().LogicalChildren.SelectMany(Descendants).OfType<ListView>().First();
            // The header is searched before the footer. Throws, naming the id, when neither
            // contains it.
            return Find(list.HeaderElement, automationId) ?? Find(list.FooterElement, automationId)
                ?? throw new System.InvalidOperationException("No " + automationId);
        }

        /// <summary>
        /// Yields e and then all of its logical descendants in pre-order.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        /// <summary>
        /// Signs in, taps the project in the list and waits for its overview.
        /// </summary>
        static async Task<ProjectOverviewPageViewModel> OpenProjectAsync(AppRun run, string email, string password, string name)
        {
            var projects = await SignInToProjectsAsync(run, email, password);
            // Single throws if the name matches no project or more than one.
            projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).Single(p => p.ProjectName == name));
            var overview = Vm<ProjectOverviewPageViewModel>(await run.WaitForPageAsync<ProjectOverviewPage>());
            await Until(() => overview.MenuItems.Any(), "menu");
            return overview;
        }
    }
}
