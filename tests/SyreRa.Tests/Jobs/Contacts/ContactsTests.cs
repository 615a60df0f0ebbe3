/*
 * Checks the contacts list: its grouped contents, the contact type filter on its own page, and the
 * search box. Each test signs in on a fresh AppRun and flattens the groups to last names before
 * comparing.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.Contacts;
using SyreRa.Tests.Jobs.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Contacts
{
    [Collection("Jobs")]
    public class ContactsTests
    {
        [Fact]
        public async Task TheListShowsTheContractorsContactsAndTheTypeFilterNarrowsThem()
        {
            using var run = new AppRun();
            var list = await OpenContacts.ListAsync(run);
            Assert.Equal(new[] { "Hale", "Park" }, list.Contacts.SelectMany(g => g).Select(c => c.LastName));

            list.NavigateToFilterPage.Execute(null);
            var filter = await run.PageAsync<ContactFilterPage, ContactFilterPageViewModel>();
            filter.ContactTypeSelected.Execute(filter.ContactTypes.First(t => t.Description == "Past Client"));
            // The filter page applies the chosen type and pops back, and the same list view model
            // then holds only matching contacts.
            await run.WaitForPageAsync<ContactsPage>();

            Assert.Equal(new[] { "Park" }, list.Contacts.SelectMany(g => g).Select(c => c.LastName));
        }

        [Theory]
        [InlineData("ale", "Hale")]
        [InlineData("park lee", "Park")]
        public async Task SearchMatchesANameOrTheFullNameEitherWayRound(string text, string lastName)
        {
            using var run = new AppRun();
            var list = await OpenContacts.ListAsync(run);

            // The list is read right after the command with no wait. "ale" matches inside a last
            // name, and "park lee" matches last name followed by first name.
            list.TextChanged.Execute(text);

            Assert.Equal(new[] { lastName }, list.Contacts.SelectMany(g => g).Select(c => c.LastName));
        }
    }
}
