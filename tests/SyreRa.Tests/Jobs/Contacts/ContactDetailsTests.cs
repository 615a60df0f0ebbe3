/*
 * Covers the contact details page: what it lists, how its rows react to taps and long presses, and
 * that one contact's data does not carry over to the next. Each test starts a fresh AppRun and
 * opens a contact by last name through OpenContacts. It then drives the page either through view
 * model commands or through the native Android views on the main thread. Platform effects are read
 * back from Launcher.Opened for launched URIs, Toast.Shown for toasts and the UserDialogs answer
 * queue for menu choices, which must be filled before the menu opens.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.Contacts;
using Android.Widget;
using Xamarin.Essentials;
using Xamarin.Forms;
using SyreRa.Tests.Jobs.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Contacts
{
    [Collection("Jobs")]
    public class ContactDetailsTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task DetailsShowTheContactsActivitiesAndOpportunitiesAndAnActivityOpensAndBackReturns(bool canEdit)
        {
            // The seed is changed before the app starts, so the signed-in user's CanEditContacts
            // flag decides what the page renders.
            using var run = new AppRun(d => { OpenContacts.WithLeads(d); d["users"][0]["Permissions"]["CanEditContacts"] = canEdit; });
            var details = await OpenContacts.DetailsAsync(run, "Hale");

            Assert.Equal("morgan.hale@mail.example", details.CurrentContact.PrimaryEmail);
            Assert.Equal(new[] { "Call about budget", "Site walk for ADU" }, details.DisplayList[0].Select(i => i.PrimaryText));
            Assert.Equal(new[] { "Deck", "Hillside ADU" }, details.DisplayList[1].Select(i => i.PrimaryText));
            // Distinct keeps an element reached through more than one path from being counted
            // twice; the decorations are the stage labels on the opportunity rows.
            Assert.Equal(new[] { "New", "Proposal" }, run.CurrentPage.Descendants().Distinct().OfType<DefaultOneRowDisplay>().Select(r => r.DecorationText));
            // The activities group never shows its add icon; the opportunities group shows it only
            // when the user can edit contacts.
            Assert.Equal(new[] { false, canEdit }, run.CurrentPage.Descendants().Distinct().Where(e => e.AutomationId == "AddGroupItemIcon").Select(AppRun.Shows));

            AppRun.OnMain(() => details.DisplayItemSelected.Execute(details.DisplayList[0].First()));
            var activity = await run.PageAsync<ContactActivityDetailPage, ContactActivityDetailPageViewModel>();
            // The hybrid view's native renderer is a ViewGroup, and its first child is the Android
            // WebView.
            var webView = (global::Android.Webkit.WebView)((global::Android.Views.ViewGroup)AppRun.NativeView(run.CurrentPage.FindByName<Element>("hybridActivityWebView"))).GetChildAt(0);
            // Waits for a load whose headers carry the auth token, so the page was requested as
            // the signed-in user.
            await AppRun.Until(() => webView.LoadedUrls.Any(u => u.Value.ContainsKey("CoConMobileAuthToken")), "The activity's page with the token");
            Assert.Equal(activity.ContactActivityDetailUrl, webView.Url);
            // The contact and activity ids arrive URL-encoded inside the query, as
            // contactid=1&activityid=2.
            Assert.Contains("contactid%3D1%26activityid%3D2", webView.Url);

            AppRun.OnMain(() => run.Activity.OnBackPressed());
            await run.WaitForPageAsync<ContactDetailsPage>();
        }

        [Fact]
        public async Task EachContactsAddressShowsAndGetDirectionsOpensTheMapAtIt()
        {
            // Each pass builds its own run from the same seed, which gives the second contact an
            // address, so both contacts are checked the same way.
            foreach (var (lastName, street) in new[] { ("Hale", "77 Birch Ln"), ("Park", "12 Alder Way") })
            {
                using var run = new AppRun(d => d["contacts"][1]["Address"] = new JObject { ["AddressLine1"] = "12 Alder Way", ["City"] = "Portland", ["State"] = "OR", ["PostalCode"] = "97201" });
                var details = await OpenContacts.DetailsAsync(run, lastName);
                await OpenSettings.UntilAsync(() => ((Label)run.Find("streetAddressDisplay")).Text == street && !details.IsBusy);
                Assert.True(details.ShowAddress);
                Assert.True(((Button)run.Find("getDirectionsAction")).IsVisible);

                run.Tap("getDirectionsAction");
                // The map link carries the street with its spaces turned into plus signs.
                await OpenSettings.UntilAsync(() => Launcher.Opened.Any(u => u.ToString().Contains(street.Replace(' ', '+'))));
                Assert.StartsWith("geo:0,0?q=" + street.Replace(' ', '+'), Launcher.Opened.Last().ToString());
            }
        }

        [Theory]
        [InlineData("phone1Display", "tel:503-555-0142", "503-555-0142")]
        [InlineData("primaryEmailAction", "mailto:morgan.hale@mail.example", "morgan.hale@mail.example")]
        [InlineData("streetAddressDisplay", "geo:0,0?q=77+Birch+Ln", "77 Birch Ln")]
        public async Task TappingARowOpensItAndALongPressCopiesIt(string row, string opened, string copied)
        {
            using var run = new AppRun();
            await OpenContacts.DetailsAsync(run, "Hale");
            // Rows are looked up by x:Name first, with automation id as the fallback.
            var view = AppRun.NativeView(run.CurrentPage.FindByName<Element>(row) ?? run.Find(row));
            // Counts taken before the gestures let Skip pick out only the launches and toasts
            // these gestures caused.
            int launched = Launcher.Opened.Count, toasts = Toast.Shown.Count;

            AppRun.OnMain(() => view.PerformClick());
            await AppRun.Until(() => Launcher.Opened.Count > launched, "The tap");
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Copy");
            AppRun.OnMain(() => view.PerformLongClick());
            await AppRun.Until(() => Toast.Shown.Count > toasts, "The copy");

            Assert.StartsWith(opened, Launcher.Opened.Skip(launched).Single().OriginalString);
            var clipboard = (global::Android.Content.ClipboardManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ClipboardService);
            Assert.StartsWith(copied, clipboard.PrimaryClip.GetItemAt(0).Text);
            // The toast must name the copied value, not just appear.
            Assert.Contains(copied, Toast.Shown.Skip(toasts).Single().Text);
        }

        [Theory]
        [InlineData("phone1Display", "Call", "tel:503-555-0142")]
        [InlineData("primaryEmailAction", "Email", "mailto:morgan.hale@mail.example?bcc=")]
        public async Task TheLongPressMenuCallsAndEmails(string row, string answer, string opened)
        {
            using var run = new AppRun();
            await OpenContacts.DetailsAsync(run, "Hale");
            int launched = Launcher.Opened.Count;
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue(answer);

            var view = AppRun.NativeView(run.CurrentPage.FindByName<Element>(row) ?? run.Find(row));
            AppRun.OnMain(() => view.PerformLongClick());

            await AppRun.Until(() => Launcher.Opened.Count > launched, "The long press");
            Assert.StartsWith(opened, Launcher.Opened.Last().ToString());
        }

        [Fact]
        public async Task AfterACallTheNextContactOpenedShowsItsOwnDetails()
        {
            using var run = new AppRun(OpenContacts.WithLeads);
            var details = await OpenContacts.DetailsAsync(run, "Hale");
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Call");
            // Calls through the phone long-press menu command itself, so the call path runs before
            // going back to the list.
            details.ShowPhoneLongPressMenu.Execute("503-555-0142");

            AppRun.OnMain(run.Activity.OnBackPressed);
            var list = await run.PageAsync<ContactsPage, ContactsPageViewModel>();
            list.ItemSelected.Execute(list.Contacts.SelectMany(g => g).First(c => c.LastName == "Park"));
            var park = await run.PageAsync<ContactDetailsPage, ContactDetailsPageViewModel>();

            // LoadCompleted keeps the check from passing while the page still shows the earlier
            // contact's data.
            await AppRun.Until(() => park.CurrentContact.PrimaryEmail == "lee.client@mail.example" && park.LoadCompleted, "Park's details");
            // None of the first contact's activities may appear among the second contact's rows.
            Assert.DoesNotContain(park.DisplayList.SelectMany(g => g), i => i.PrimaryText == "Site walk for ADU");
        }
    }
}
