using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Tests.Jobs.Settings;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.Contacts;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.Contacts
{
    /// <summary>
    /// The way a user reaches the contacts: More (the settings tab), Contacts, then a contact.
    /// </summary>
    internal static class OpenContacts
    {
        /// <summary>
        /// The sample data with lead management on and a second activity and opportunity for
        /// Morgan Hale.
        /// </summary>
        public static void WithLeads(JObject data)
        {
            ((JArray)data["contractors"][0]["Features"]).Add(new JObject { ["FeatureId"] = 31, ["IsEnabled"] = true });
            ((JArray)data["contactActivities"]).Add(new JObject { ["ContactActivityId"] = 2, ["ContactId"] = 1, ["Description"] = "Call about budget", ["ActivityDateTime"] = "2026-12-18T09:00:00" });
            ((JArray)data["opportunities"]).Add(new JObject { ["OpportunityId"] = 2, ["ContactId"] = 1, ["Title"] = "Deck", ["LeadStageId"] = 1, ["OwnedByUserId"] = 1, ["OpenedDate"] = "2026-12-01T00:00:00" });
        }

        public static async Task<ContactsPageViewModel> ListAsync(AppRun run)
        {
            var settings = await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it");
            ((AppSettingsPageViewModel)settings.BindingContext).NavigateToContactsPage.Execute(null);
            var list = await run.PageAsync<ContactsPage, ContactsPageViewModel>();
            await OpenSettings.UntilAsync(() => list.Contacts.Any());
            return list;
        }

        public static async Task<ContactDetailsPageViewModel> DetailsAsync(AppRun run, string lastName)
        {
            var list = await ListAsync(run);
            list.ItemSelected.Execute(list.Contacts.SelectMany(g => g).First(c => c.LastName == lastName));
            return await run.PageAsync<ContactDetailsPage, ContactDetailsPageViewModel>();
        }

        /// <summary>
        /// Taps the add image of the details' opportunities header.
        /// </summary>
        public static void TapAddOpportunity(AppRun run) =>
            AppRun.OnMain(() => ((IButtonController)run.CurrentPage.Descendants().Last(e => e.AutomationId == "AddGroupItemIcon")).SendClicked());
    }
}
