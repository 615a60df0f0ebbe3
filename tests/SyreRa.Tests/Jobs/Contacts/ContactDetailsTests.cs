using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.Contacts;
using Xamarin.Essentials;
using SyreRa.Tests.Jobs.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Contacts
{
    [Collection("Jobs")]
    public class ContactDetailsTests
    {
        [Fact]
        public async Task DetailsShowTheContactsActivitiesAndOpportunitiesAndAnActivityOpens()
        {
            using var run = new AppRun(OpenContacts.WithLeads);
            var details = await OpenContacts.DetailsAsync(run, "Hale");

            Assert.Equal("morgan.hale@mail.example", details.CurrentContact.PrimaryEmail);
            Assert.Equal(new[] { "Call about budget", "Site walk for ADU" }, details.DisplayList[0].Select(i => i.PrimaryText));
            Assert.Equal(new[] { "Deck", "Hillside ADU" }, details.DisplayList[1].Select(i => i.PrimaryText));

            details.DisplayItemSelected.Execute(details.DisplayList[0].First());
            var activity = await run.PageAsync<ContactActivityDetailPage, ContactActivityDetailPageViewModel>();
            Assert.Contains("contactid%3D1%26activityid%3D2", activity.ContactActivityDetailUrl);
        }

        [Fact]
        public async Task CopyPutsTheNumberOnTheClipboardAndSaysSo()
        {
            using var run = new AppRun();
            var details = await OpenContacts.DetailsAsync(run, "Hale");
            int toasts = global::Android.Widget.Toast.Shown.Count;
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Copy");

            details.ShowPhoneLongPressMenu.Execute("503-555-0142");

            var clipboard = (global::Android.Content.ClipboardManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ClipboardService);
            Assert.Equal("503-555-0142", clipboard.PrimaryClip.GetItemAt(0).Text);
            Assert.Contains("503-555-0142", global::Android.Widget.Toast.Shown.Skip(toasts).Single().Text);
        }

        [Theory]
        [InlineData("Call", "503-555-0142", "tel:503-555-0142")]
        [InlineData("Email", "morgan.hale@mail.example", "mailto:morgan.hale@mail.example?bcc=")]
        public async Task CallAndEmailOpenThePhoneAndMailApps(string answer, string value, string opened)
        {
            using var run = new AppRun();
            var details = await OpenContacts.DetailsAsync(run, "Hale");
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue(answer);

            (answer == "Call" ? details.ShowPhoneLongPressMenu : details.ShowEmailLongPressMenu).Execute(value);

            Assert.StartsWith(opened, Launcher.Opened.Last().ToString());
        }

        [Fact]
        public async Task AfterACallTheNextContactOpenedShowsItsOwnDetails()
        {
            using var run = new AppRun(OpenContacts.WithLeads);
            var details = await OpenContacts.DetailsAsync(run, "Hale");
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Call");
            details.ShowPhoneLongPressMenu.Execute("503-555-0142");

            AppRun.OnMain(run.Activity.OnBackPressed);
            var list = await run.PageAsync<ContactsPage, ContactsPageViewModel>();
            list.ItemSelected.Execute(list.Contacts.SelectMany(g => g).First(c => c.LastName == "Park"));
            var park = await run.PageAsync<ContactDetailsPage, ContactDetailsPageViewModel>();

            await AppRun.Until(() => park.CurrentContact.PrimaryEmail == "lee.client@mail.example" && park.LoadCompleted, "Park's details");
            Assert.DoesNotContain(park.DisplayList.SelectMany(g => g), i => i.PrimaryText == "Site walk for ADU");
        }
    }
}
