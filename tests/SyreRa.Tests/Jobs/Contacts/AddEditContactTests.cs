/*
 * Drives the contacts screens in a running app. It checks that an added contact and an edited one
 * are both listed, and that invalid input shows one error dialog and keeps the edit page open.
 * Each test starts its own AppRun, reaches a page, sets view-model fields, runs a command and
 * awaits the next page before asserting.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.Contacts;
using SyreRa.Tests.Jobs.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Contacts
{
    /// <summary>
    /// xUnit runs tests in one collection one at a time, so they do not share UserDialogs.Instance
    /// concurrently.
    /// </summary>
    [Collection("Jobs")]
    public class AddEditContactTests
    {
        [Fact]
        public async Task AnAddedAndAnEditedContactAreSavedAndListed()
        {
            using var run = new AppRun();
            var list = await OpenContacts.ListAsync(run);

            list.AddContact.Execute(null);
            var add = await run.PageAsync<AddEditContactPage, AddEditContactPageViewModel>();
            add.FirstName = "Riley";
            add.LastName = "Stone";
            add.PrimaryEmail = "riley@mail.example";
            add.UpdateContact.Execute(null);
            var details = await run.PageAsync<ContactDetailsPage, ContactDetailsPageViewModel>();
            Assert.Equal("riley@mail.example", details.CurrentContact.PrimaryEmail);

            details.NavigateToEdit.Execute(null);
            var edit = await run.PageAsync<AddEditContactPage, AddEditContactPageViewModel>();
            edit.LastName = "Stoner";
            edit.UpdateContact.Execute(null);
            await run.WaitForPageAsync<ContactDetailsPage>();
            // Pops the last navigation page on screen to step back from the details page to the
            // list.
            await ((Xamarin.Forms.NavigationPage)run.PagesOnScreen().OfType<Xamarin.Forms.NavigationPage>().Last()).PopAsync();
            await run.WaitForPageAsync<ContactsPage>();

            // Three entries means the edit replaced the added contact rather than adding a second
            // one; the order then shows it listed under its new last name.
            await OpenSettings.UntilAsync(() => list.Contacts.Sum(g => g.Count()) == 3);
            Assert.Equal(new[] { "Hale", "Park", "Stoner" }, list.Contacts.SelectMany(g => g).Select(c => c.LastName));
        }

        [Theory]
        [InlineData("Hale", "Morgan", "Hale", "morgan@", "Please enter a valid e-mail address.")]
        [InlineData("Park", "Lee", "Park", "", "Please enter an e-mail address.")]
        [InlineData("Park", "Lee", "", "lee.client@mail.example", "Please enter a first and a last name.")]
        [InlineData("Hale", "", "", "morgan.hale@mail.example", "Please enter a first or a last name.")]
        public async Task AnInvalidContactShowsItsMessageAndIsNotSaved(string contact, string first, string last, string email, string message)
        {
            using var run = new AppRun();
            var details = await OpenContacts.DetailsAsync(run, contact);
            details.NavigateToEdit.Execute(null);
            var edit = await run.PageAsync<AddEditContactPage, AddEditContactPageViewModel>();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // Records how many dialogs were already shown, so Skip and Single see only this save's
            // dialogs and fail on none or more than one.
            int shown = dialogs.Shown.Count;

            edit.FirstName = first;
            edit.LastName = last;
            edit.PrimaryEmail = email;
            edit.UpdateContact.Execute(null);

            Assert.Equal("Oops: " + message, dialogs.Shown.Skip(shown).Single());
            // Staying on the edit page shows the invalid save did not move on to the details page.
            Assert.IsType<AddEditContactPage>(run.CurrentPage);
        }
    }
}
