/*
 * Drives the add and edit opportunity screen from a contact's details page and checks the results
 * in both the details list and the server's store. Each test builds its own AppRun seeded with
 * leads, opens a contact, taps add, and works the page through its view model commands. It waits
 * for navigation back to the details page before reading any results.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Api;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs.Contacts;
using SyreRa.Tests.Jobs.Settings;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Contacts
{
    /// <summary>
    /// Tests in the "Jobs" collection share one xUnit collection, so they run one after another
    /// rather than in parallel.
    /// </summary>
    [Collection("Jobs")]
    public class AddEditOpportunityTests
    {
        [Fact]
        public async Task AnAddedAndAnEditedOpportunityShowOnTheContact()
        {
            using var run = new AppRun(OpenContacts.WithLeads);
            var details = await OpenContacts.DetailsAsync(run, "Hale");

            OpenContacts.TapAddOpportunity(run);
            var add = await run.PageAsync<AddEditOpportunityPage, AddEditOpportunityPageViewModel>();
            add.SelectedOpportunity.Title = "Kitchen";
            add.UpdateOpportunity.Execute(null);
            await run.WaitForPageAsync<ContactDetailsPage>();
            // The details list reloads after the save, so the wait needs IsBusy cleared and the
            // opportunities group (index 1) grown from two rows to three.
            await OpenSettings.UntilAsync(() => !details.IsBusy && details.DisplayList[1].Count() == 3);

            details.DisplayItemSelected.Execute(details.DisplayList[1].First(o => o.PrimaryText == "Deck"));
            var edit = await run.PageAsync<AddEditOpportunityPage, AddEditOpportunityPageViewModel>();
            // Reads the description of each picker's selected item on the edit page; an empty
            // selection yields null and fails the match.
            Assert.Equal(new[] { "New", "Dana Reyes" }, new[] { "leadStageSelector", "ownerSelector" }.Select(id => ((SelectableItemDisplayModel)((Picker)run.Find(id)).SelectedItem)?.Description));
            edit.SelectedOpportunity.Title = "Deck and porch";
            edit.UpdateOpportunity.Execute(null);
            await run.WaitForPageAsync<ContactDetailsPage>();
            // Changing only the title must leave the stored stage and owner ids at 1, so the
            // record is read straight from the server's store.
            var deck = run.Server.Services.GetRequiredService<Store>().Where("opportunities").Single(o => Store.Int(o, "OpportunityId") == 2);
            Assert.Equal((1, 1), (Store.Int(deck, "LeadStageId"), Store.Int(deck, "OwnedByUserId")));

            await OpenSettings.UntilAsync(() => !details.IsBusy && details.DisplayList[1].Any(o => o.PrimaryText == "Deck and porch"));
            Assert.Equal(new[] { "Kitchen", "Deck and porch", "Hillside ADU" }, details.DisplayList[1].Select(o => o.PrimaryText));
        }

        [Fact]
        public async Task ABlankTitleShowsItsMessageAndIsNotSaved()
        {
            using var run = new AppRun(OpenContacts.WithLeads);
            var details = await OpenContacts.DetailsAsync(run, "Hale");
            OpenContacts.TapAddOpportunity(run);
            var add = await run.PageAsync<AddEditOpportunityPage, AddEditOpportunityPageViewModel>();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            int shown = dialogs.Shown.Count;

            // A single space counts as blank, so the save is refused before anything reaches the
            // server.
            add.SelectedOpportunity.Title = " ";
            add.UpdateOpportunity.Execute(null);

            // Skip drops dialogs shown before the save, so exactly one new message must appear,
            // and the page must not have navigated away.
            Assert.Equal("Something went wrong: Please enter a title for the opportunity.", dialogs.Shown.Skip(shown).Single());
            Assert.IsType<AddEditOpportunityPage>(run.CurrentPage);
        }
    }
}
