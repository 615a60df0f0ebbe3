/*
 * Checks one bid-conversation row: a bidder's comment from three hours before the run shows in the
 * bid's list with the bidder's name and a relative time, and tapping the row opens its thread. The
 * comment's time is set from UtcNow, so the "3 hours ago" text holds whenever the test runs. The
 * test switches to the Communications tab and walks inbox, project conversations and bid
 * conversations through their view models' commands.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Communications;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Communications
{
    [Collection("Jobs")]
    public class BidRowsTests
    {
        [Fact]
        public async Task ABidsBiddersShowWithTheTimeSinceTheirLastWordAndOpenTheirThread()
        {
            // CommentFK 1 with type Bidder puts the comment in the first bidder's thread of
            // project 10.
            using var run = new AppRun(data => ((JArray)data["comments"]).Add(new JObject { ["CommentOId"] = 20, ["ProjectId"] = 10, ["CommentFK"] = 1, ["CommentTypeId"] = "Bidder", ["CommentText"] = "Can you start in March?", ["CommentDateTime"] = System.DateTime.UtcNow.AddHours(-3), ["UserOId"] = 1, ["IsVisibleToClient"] = true }));
            var tabs = (MainTabPage)await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // The tabs fill in after sign-in, so the test waits for the Communications tab before
            // selecting it on the main thread.
            await AppRun.Until(() => tabs.Children.Any(c => (c as NavigationPage)?.RootPage is CommunicationsPage));
            AppRun.OnMain(() => tabs.CurrentPage = tabs.Children.First(c => (c as NavigationPage)?.RootPage is CommunicationsPage));
            var inbox = (CommunicationsPageViewModel)(await run.WaitForPageAsync<CommunicationsPage>()).BindingContext;
            await AppRun.Until(() => inbox.LatestProjectConversations.Any(c => c.ProjectName == "Park Residence"));
            inbox.NavigateToProjectConversations.Execute(inbox.LatestProjectConversations.Single(c => c.ProjectName == "Park Residence"));
            var conversations = (ConversationsPageViewModel)(await run.WaitForPageAsync<ConversationsPage>()).BindingContext;
            await AppRun.Until(() => conversations.ProjectConversations.Any(c => c.CType == CommentType.Bid));
            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations.Single(c => c.CType == CommentType.Bid));
            var page = await run.WaitForPageAsync<BidConversationsPage>();

            // The bid has exactly one bidder row, and Assert.Single fails on more or fewer.
            var row = (DefaultTwoRowDisplay)Assert.Single(Rows.Of(page.Descendants().OfType<ListView>().First()));
            Assert.Equal("Ace Electric", row.PrimaryText);
            // The row's decoration text is the age of the bidder's last comment.
            Assert.Equal("3 hours ago", row.DecorationText);

            Rows.Tap(row);
            await run.WaitForPageAsync<ConversationThreadPage>();
        }
    }
}
