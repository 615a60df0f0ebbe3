using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs.Contacts;
using Xamarin.Essentials;
using Xamarin.Forms;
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
        public async Task EachContactsAddressShowsAndGetDirectionsOpensTheMapAtIt()
        {
            foreach (var (lastName, street) in new[] { ("Hale", "77 Birch Ln"), ("Park", "12 Alder Way") })
            {
                using var run = new AppRun(d => d["contacts"][1]["Address"] = new JObject { ["AddressLine1"] = "12 Alder Way", ["City"] = "Portland", ["State"] = "OR", ["PostalCode"] = "97201" });
                var details = await OpenContacts.DetailsAsync(run, lastName);
                await OpenSettings.UntilAsync(() => ((Label)run.Find("streetAddressDisplay")).Text == street && !details.IsBusy);
                Assert.True(details.ShowAddress);
                Assert.True(((Button)run.Find("getDirectionsAction")).IsVisible);

                run.Tap("getDirectionsAction");
                await OpenSettings.UntilAsync(() => Launcher.Opened.Any(u => u.ToString().Contains(street.Replace(' ', '+'))));
                Assert.StartsWith("geo:0,0?q=" + street.Replace(' ', '+'), Launcher.Opened.Last().ToString());
            }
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
    }
}
