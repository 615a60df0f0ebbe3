/*
 * Exercises the communications area against the test server. It covers the inbox of each project's
 * latest conversation, a project's conversations and the item menu under them, posting text and
 * photos, and opening attachments. It also covers thread notifications, composing for a picked
 * project and topic, bid threads, visibility for clients and partners, and moving a comment into a
 * to-do. Each test seeds the sample through the AppRun callback and reaches its page through the
 * helpers at the end, which chain sign-in, inbox, conversations and thread. It drives view-model
 * commands or taps rendered views, then reads the screen, found by AutomationId and walked through
 * logical children, and the server's Store. Waits poll for up to ten seconds, and SettleAsync
 * pauses so a page's appearing load has run before it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.Components.Behaviors;
using SyreRa.Components.Buttons;
using SyreRa.Components.Chat;
using SyreRa.Components.Image;
using SyreRa.Components.Labels;
using SyreRa.Components.Layouts;
using SyreRa.Core.Entities.Enums;
using SyreRa.Tests.Jobs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Communications.MoveComment;
using SyreRa.UI.Pages.MainTabs.Communications.NewMessage;
using SyreRa.UI.Pages.MainTabs.Communications.Visibility;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.Settings;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Communications
{
    /// <summary>
    /// The communications jobs, from the inbox tab down to threads, bids, visibility and moves.
    /// </summary>
    [Collection("Jobs")]
    public class CommunicationsJobsTests
    {
        #region Inbox and conversations

        [Fact]
        public async Task TheInboxShowsEachProjectsLatestConversationAndFollowsTheProjectGroupFilter()
        {
            // A later message on project 11, by the signed-in user 1, becomes that project's
            // latest conversation and puts its row first, with "You" as author.
            using var run = new AppRun(data => Comments(data).Add(Comment(20, 11, 11, "Message", "Cabinet doors are on order.", "2026-12-14T08:00:00", 1)));
            var inbox = await OpenInboxAsync(run);
            Assert.Equal(new[] { "Cedar St Kitchen", "Park Residence" }, inbox.LatestProjectConversations.Select(c => c.ProjectName));
            Assert.Equal("You", inbox.LatestProjectConversations[0].UserDisplayName);
            // Each row reads its thread's type as a word, by the type's value, whichever name it prints.
            Assert.Equal(new[] { "You · Message · Messages", "Lee Park · Question · Which finish do you want for the bath fixtures?" }, InboxRows(run));

            // The filter is applied on the projects filter page and takes effect once the page is
            // popped and the inbox has settled again.
            inbox.NavigateToFilterProjects.Execute(null);
            var filter = Model<ProjectsFilterPageViewModel>(await SettleAsync<ProjectsFilterPage>(run));
            filter.AdjustFilters.Execute(filter.FilterGroups.SelectMany(g => g.Items).Single(i => i.Description == "Residential"));
            await run.CurrentPage.Navigation.PopAsync();
            await SettleAsync<CommunicationsPage>(run);

            // Only the residential project keeps an inbox row after filtering.
            Assert.Equal(new[] { "Park Residence" }, inbox.LatestProjectConversations.Select(c => c.ProjectName));
        }

        [Theory]
        [InlineData("kitchen", new[] { "Cedar St Kitchen" }, false)]
        [InlineData("no such words", new string[0], true)]
        public async Task SearchingTheInboxMatchesProjectNamesAndShowsNoResultsWhenNothingMatches(string text, string[] projects, bool noResults)
        {
            using var run = new AppRun(data => Comments(data).Add(Comment(20, 11, 11, "Message", "Cabinet doors are on order.", "2026-12-14T08:00:00", 1)));
            var inbox = await OpenInboxAsync(run);

            // The inbox search matches project names, so "kitchen" keeps one project and unknown
            // words empty the list and show the no-results screen.
            inbox.SearchCommunications.Execute(text);

            Assert.Equal(projects, inbox.LatestProjectConversations.Select(c => c.ProjectName));
            Assert.Equal(noResults, inbox.IsNoResultsScreenVisible);
        }

        [Fact]
        public async Task AProjectsConversationsAreListedNewestFirstAndSearchKeepsTheMatchingThreads()
        {
            // Answered gives the sample question its answer so the question thread shows all three
            // entries of QuestionThread.
            using var run = new AppRun(Answered);
            var conversations = await OpenConversationsAsync(run);
            Assert.False(conversations.ShowErrorScreen);
            // Newest first: the question thread is listed ahead of the published task and the
            // messages.
            Assert.Equal(new[] { CommentType.Question, CommentType.PublishedTask, CommentType.Message }, conversations.ProjectConversations.Select(c => c.CType));

            // The question's thread shows the question, then its answer, then the follow-ups.
            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations[0]);
            await SettleAsync<ConversationThreadPage>(run);
            await WaitAsync(() => Texts(run).SequenceEqual(QuestionThread));
            // Back is pressed on the main thread, as UI events must be raised there.
            AppRun.OnMain(run.Activity.OnBackPressed);
            await SettleAsync<ConversationsPage>(run);

            // "inspection" matches only the messages thread, through its framing inspection
            // comment.
            conversations.SearchConversations.Execute("inspection");
            await WaitAsync(() => !conversations.IsRefreshing);

            Assert.Equal("Messages", Assert.Single(conversations.ProjectConversations).DisplayedItemName);
        }

        [Fact]
        public async Task TheProjectConversationOfTheMenuOpensTheProjectsMessages()
        {
            using var run = new AppRun();
            // A push token is handed over so the thread can offer its notification toggle.
            var conversations = await OpenConversationsAsync(run, "device-token-1");

            // The menu rows read as shown on screen, "—" being the divider between the
            // conversation entries and the project features.
            Assert.Equal("Project Conversation >|Selectable Homeowners >|—|Project Gallery >|Contract >", MenuRows(run));
            // A tap on the divider opens nothing: back from the thread is the conversations page.
            Rows.Tap(MenuList(run), 2);
            // Row 0 is the project conversation, which opens the project's messages thread.
            Rows.Tap(MenuList(run), 0);
            var thread = Model<ConversationThreadPageViewModel>(await SettleAsync<ConversationThreadPage>(run));

            Assert.Equal("Park Residence", thread.PageTitle);
            Assert.Equal(new[] { "Framing inspection passed this morning.", "Great news, thanks!" }, Texts(run));
            // Its notifications are turned off as the project messages' own.
            Assert.Equal(NotificationAssociationType.Message, await TurnOffNotificationsAsync(run, thread));
            AppRun.OnMain(run.Activity.OnBackPressed);
            await SettleAsync<ConversationsPage>(run);
        }

        [Fact]
        public async Task AProjectWithNoConversationsYetStillOffersItsMenu()
        {
            using var run = new AppRun();
            // Cedar St Kitchen is opened from the projects tab, a project with no conversation in
            // the sample.
            var projects = await ProjectTabTests.SignInToProjectsAsync(run, "dana@harborline.example", "build-it");
            projects.NavigateToProjectDetails.Execute(projects.Projects.SelectMany(g => g).Single(p => p.ProjectName == "Cedar St Kitchen"));
            var overview = Auth.Poll.Vm<ProjectOverviewPageViewModel>(await run.WaitForPageAsync<ProjectOverviewPage>());
            await WaitAsync(() => overview.MenuItems.Any(m => m.MenuItemType == MenuItemType.Messages));

            overview.NavigateToProjectFeature.Execute(overview.MenuItems.First(m => m.MenuItemType == MenuItemType.Messages));
            var conversations = Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));
            // The conversations list is empty, yet the menu below it is still built.
            await WaitAsync(() => conversations.IsConversationsListEmpty);

            Assert.Equal("Project Conversation >|Selectable Homeowners >|—|Project Gallery >|Contract >", MenuRows(run));
        }

        /// <summary>
        /// Each row gives a user, the thread type shared with that user, one not shared, whether
        /// questions show, and the menu that user type gets.
        /// </summary>
        [Theory]
        [InlineData("lee.client@mail.example", "our-house", CommentType.Message, CommentType.PublishedTask, true,
            "Selectable Homeowners >|Selectable Trade Partners >|—|Project Gallery >|Quotes >|Daily Journal >")]
        [InlineData("ace@acepower.example", "wire-up", CommentType.PublishedTask, CommentType.Message, false,
            "Project Conversation >|Selectable Homeowners >|Selectable Trade Partners >|—|Project Gallery >")]
        public async Task ClientsAndPartnersSeeTheConversationsSharedWithThem(string email, string password, CommentType shared, CommentType notShared, bool questions, string menu)
        {
            using var run = new AppRun();
            var inbox = await OpenInboxAsync(run, null, email, password);
            // Single holds because each of these users belongs to one project only.
            inbox.NavigateToProjectConversations.Execute(inbox.LatestProjectConversations.Single());
            var conversations = Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));

            Assert.False(conversations.ShowErrorScreen);
            Assert.Contains(shared, conversations.ProjectConversations.Select(c => c.CType));
            Assert.DoesNotContain(notShared, conversations.ProjectConversations.Select(c => c.CType));
            // The client sees the project's questions and the partner does not.
            Assert.Equal(questions, conversations.ProjectConversations.Any(c => c.CType == CommentType.Question));
            // The menu below the conversations is the one for the user's type.
            Assert.Equal(menu, MenuRows(run));
        }

        [Theory]
        [InlineData("in", 3, false)]
        [InlineData("no such words", 0, true)]
        public async Task ConversationSearchSkipsTheServerBelowThreeLettersAndShowsNoResultsWhenNothingMatches(string text, int count, bool noResults)
        {
            using var run = new AppRun();
            var conversations = await OpenConversationsAsync(run);

            conversations.SearchConversations.Execute(text);
            await WaitAsync(() => !conversations.IsRefreshing);

            Assert.Equal(count, conversations.ProjectConversations.Count);
            Assert.Equal(noResults, conversations.IsNoResultsScreenVisible);
        }

        #endregion

        #region Thread, posting and notifications

        [Fact]
        public async Task ACommentWithTextAndAPhotoIsPostedAndShowsInTheThread()
        {
            using var run = new AppRun();
            var thread = await OpenMessagesThreadAsync(run);
            Assert.Equal(new[] { "Framing inspection passed this morning.", "Great news, thanks!" }, Texts(run));

            // Two photos are taken so that removing one can be checked against the other.
            TakePhoto(thread);
            await WaitAsync(() => thread.Images.Count == 1);
            TakePhoto(thread);
            await WaitAsync(() => thread.Images.Count == 2);
            // attachedImagesList shows a thumbnail per attached image.
            var thumbnails = ((ItemsStack)run.Find("attachedImagesList")).Children;
            Assert.Equal(2, thumbnails.Count(AppRun.Shows));
            var kept = thread.Images[1];
            // The first thumbnail's remove button is clicked on the main thread, which should drop
            // the first image only.
            AppRun.OnMain(() => ((IButtonController)Part(thumbnails[0], "removeImageAction")).SendClicked());
            await WaitAsync(() => thread.Images.Count == 1);
            // The remaining thumbnail is bound to the second image, so the right one was removed.
            Assert.Same(kept, Assert.Single(((ItemsStack)run.Find("attachedImagesList")).Children).BindingContext);
            thread.MessageText = "Drywall starts Monday.";
            thread.SendNewMessage.Execute(null);
            // The posted comment appears as a third bubble once the server has taken it.
            await WaitAsync(() => Texts(run).Length == 3);

            var posted = thread.Comments.SelectMany(g => g).Last();
            Assert.Equal("Drywall starts Monday.", posted.CommentText);
            Assert.True(Assert.Single(posted.FileAttachmentList).IsPhoto);
            // The stored comment keeps the one photo as its attachment.
            Assert.Single((JArray)Stored(run, "comments", "CommentText", "Drywall starts Monday.")["FileAttachmentList"]);
            // The last bubble holds a single attachment, shown as a RoundedImage.
            var photo = AllOf(Assert.Single(AllOf(Bubbles(run).Last()).OfType<ItemsStack>().Single().Children)).OfType<RoundedImage>().Single();
            Assert.True(AppRun.Shows(photo));
            // After posting, the text, the images and the thumbnail strip are all cleared.
            Assert.True(string.IsNullOrEmpty(thread.MessageText));
            Assert.Empty(thread.Images);
            Assert.False(AppRun.Shows(run.Find("attachedImagesList")));
        }

        [Fact]
        public async Task AfterACameraPhotoIsPostedTheNextThreadOpenedShowsItsOwnComments()
        {
            using var run = new AppRun();
            var thread = await OpenMessagesThreadAsync(run);
            TakePhoto(thread);
            await WaitAsync(() => thread.Images.Count == 1);
            thread.SendNewMessage.Execute(null);
            await WaitAsync(() => Texts(run).Length == 3);

            // After back, the published task's thread must show only its own single comment, not
            // the messages thread's comments or the photo post.
            AppRun.OnMain(run.Activity.OnBackPressed);
            var conversations = Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));
            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations.Single(c => c.CType == CommentType.PublishedTask));
            await SettleAsync<ConversationThreadPage>(run);

            await WaitAsync(() => Texts(run).SequenceEqual(new[] { "Panel upgrade needs the utility shut-off scheduled." }));
        }

        [Fact]
        public async Task EachBubbleShowsItsAuthorTimeAndAttachmentsWhichOpen()
        {
            // The sample's second comment gets a photo and a PDF as attachments.
            using var run = new AppRun(data => Comments(data)[1]["FileAttachmentList"] = new JArray(
                new JObject { ["FileAttachmentName"] = "framing-east.jpg", ["FileAttachmentUrl"] = "files/1/framing-east.jpg", ["IsPhoto"] = true },
                new JObject { ["FileAttachmentName"] = "plans-rev3.pdf", ["FileAttachmentUrl"] = "files/2/plans-rev3.pdf" }));
            await OpenMessagesThreadAsync(run);
            var bubbles = Bubbles(run);

            // The first bubble is the signed-in user's, so it shows the own-name label and hides
            // the other user's name label.
            Assert.True(((View)Part(bubbles[0], "userDisplayNameDisplay")).IsVisible && !((View)Part(bubbles[0], "otherUserDisplayNameDisplay")).IsVisible);
            Assert.Equal("Lee Park", ((Label)Part(bubbles[1], "otherUserDisplayNameDisplay")).Text);
            // Each bubble shows its comment's time of day.
            Assert.Equal(new[] { "9:15 AM", "12:40 PM" }, bubbles.Select(b => ((Label)Part(b, "commentTimeDisplay")).Text));
            var attachments = AllOf(bubbles[1]).OfType<ItemsStack>().Single().Children;
            Assert.Equal(2, attachments.Count);

            var downloads = global::Android.App.DownloadManager.Enqueued;
            downloads.Clear();
            // The last gesture recognizer on an attachment opens it: the PDF is downloaded under
            // its own name, and the photo opens the carousel.
            AppRun.OnMain(() => ((TapGestureRecognizer)attachments[1].GestureRecognizers.Last()).SendTapped(attachments[1]));
            await WaitAsync(() => downloads.Any());
            Assert.Equal("plans-rev3.pdf", downloads.Single().DestinationSubPath);
            AppRun.OnMain(() => ((TapGestureRecognizer)attachments[0].GestureRecognizers.Last()).SendTapped(attachments[0]));
            await run.WaitForPageAsync<ImagesCarouselPage>();
        }

        /// <summary>
        /// Each row gives the text, whether a photo is attached, and whether posting is offered;
        /// whitespace alone counts as no text.
        /// </summary>
        [Theory]
        [InlineData("", false, false)]
        [InlineData("   ", false, false)]
        [InlineData("", true, true)]
        [InlineData("Noted.", false, true)]
        public async Task PostIsOfferedOnlyWithTextOrAPhoto(string text, bool photo, bool offered)
        {
            using var run = new AppRun();
            var thread = await OpenMessagesThreadAsync(run);

            if (photo)
                TakePhoto(thread);
            thread.MessageText = text;

            Assert.Equal(offered, thread.IsMessageValid);
        }

        [Fact]
        public async Task ThreadNotificationsTurnOffAndStayOffWhenTheThreadIsOpenedAgain()
        {
            using var run = new AppRun();
            // The push token makes the notification toolbar item visible and enabled.
            var thread = await OpenMessagesThreadAsync(run, "device-token-1");
            var page = run.CurrentPage;
            Assert.True(thread.IsNotificationToolbarItemVisible);
            Assert.True(thread.IsNotificationToolbarItemEnabled);
            Assert.Contains(page.ToolbarItems, t => t.AutomationId == "notificationsSettingsToolbarItem");

            // The pause lets the toggle reach the server before Load runs the thread's load again.
            thread.ToggleNotification.Execute(null);
            await Task.Delay(500);
            thread.Load.Execute(null);
            await WaitAsync(() => !thread.IsBusy);

            // After reloading, the item is no longer enabled and shows NotificationsOff.png, so
            // the off state survived the reload.
            Assert.False(thread.IsNotificationToolbarItemEnabled);
            Assert.Equal("NotificationsOff.png", ((FileImageSource)page.ToolbarItems.Single().IconImageSource).File);
        }

        [Fact]
        public async Task WithoutAPushTokenTheThreadOffersNoNotificationToggle()
        {
            using var run = new AppRun();
            var thread = await OpenMessagesThreadAsync(run);

            // Without a push token the toolbar has no items at all.
            Assert.False(thread.IsNotificationToolbarItemVisible);
            Assert.Empty(run.CurrentPage.ToolbarItems);
        }

        #endregion

        #region Compose, bids, visibility and moves

        [Fact]
        public async Task ANewMessageIsComposedForAPickedProjectAndTopic()
        {
            using var run = new AppRun();
            var inbox = await OpenInboxAsync(run);

            inbox.NavigateToSelectProject.Execute(null);
            var projects = Model<SelectProjectPageViewModel>(await SettleAsync<SelectProjectPage>(run));
            // The project picker lists the sample project first, then Cedar St Kitchen.
            Assert.Equal(new[] { "Park Residence", "Cedar St Kitchen" }, projects.Projects.Select(p => p.Name));
            projects.NavigateToComposeNewMessage.Execute(projects.Projects[1]);
            var compose = Model<ComposeNewMessagePageViewModel>(await SettleAsync<ComposeNewMessagePage>(run));
            // ItemType.To_Dos opens the project's to-dos as topics, of which Cedar St Kitchen has
            // one.
            compose.NavigateToMoreConversations.Execute(ItemType.To_Dos);
            var topics = Model<CommunicationSelectableItemsPageViewModel>(await SettleAsync<CommunicationSelectableItemsPage>(run));
            Assert.Equal(new[] { "Measure cabinets" }, topics.CommunicationItems.Select(i => i.ItemName));
            topics.NavigateToConversation.Execute(topics.CommunicationItems[0]);
            var thread = Model<ConversationThreadPageViewModel>(await SettleAsync<ConversationThreadPage>(run));
            thread.MessageText = "Measured on Tuesday.";
            thread.SendNewMessage.Execute(null);
            // The to-do had no comments, so the sent message is the thread's only bubble.
            await WaitAsync(() => Texts(run).Length == 1);

            Assert.Equal("Measure cabinets", thread.PageTitle);
            Assert.Equal(new[] { "Measured on Tuesday." }, Texts(run));
        }

        [Fact]
        public async Task AProjectSearchThatMatchesNothingShowsNoResults()
        {
            using var run = new AppRun();
            var inbox = await OpenInboxAsync(run);
            inbox.NavigateToSelectProject.Execute(null);
            var projects = Model<SelectProjectPageViewModel>(await SettleAsync<SelectProjectPage>(run));

            // A search that matches no project empties the list and shows the no-results screen.
            projects.SearchItems.Execute("warehouse");

            Assert.Empty(projects.Projects);
            Assert.True(projects.IsNoResultsScreenVisible);
        }

        [Fact]
        public async Task ABiddersConversationOpensFromTheProjectAndTakesAReply()
        {
            // A bidder comment opens the bid's conversation, and a second partner is added as a
            // second bidder on the same bid request.
            using var run = new AppRun(data =>
            {
                Comments(data).Add(Comment(20, 10, 1, "Bidder", "Can you start in March?", "2026-12-13T09:00:00", 1));
                AddVoltBros(data);
                ((JArray)data["bidders"]).Add(new JObject { ["BidderId"] = 2, ["BidRequestId"] = 1, ["BidderDisplayName"] = "Volt Bros", ["UserOId"] = 5 });
            });
            var conversations = await OpenConversationsAsync(run, "device-token-1");

            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations.Single(c => c.CType == CommentType.Bid));
            var bids = Model<BidConversationsPageViewModel>(await SettleAsync<BidConversationsPage>(run));
            // The bidder's row describes the thread with its latest comment.
            var bidder = bids.BidConversations.SelectMany(g => g).Single(b => b.BidderDisplayName == "Ace Electric");
            Assert.Equal("Can you start in March?", bidder.ConversationDescription);
            bids.NavigateToConversation.Execute(bidder);
            var thread = Model<ConversationThreadPageViewModel>(await SettleAsync<ConversationThreadPage>(run));
            thread.MessageText = "March works for us.";
            thread.SendNewMessage.Execute(null);
            await WaitAsync(() => Texts(run).Length == 2);

            Assert.Equal(new[] { "Can you start in March?", "March works for us." }, Texts(run));
            // The bidder thread's notifications are kept by the server under the Bidder
            // association type.
            Assert.Equal(NotificationAssociationType.Bidder, await TurnOffNotificationsAsync(run, thread));

            // A second answer goes to all the bid's bidders: each bidder's thread shows what was sent to it.
            var toAll = (Switch)run.Find("sendToAllBiddersSwitch");
            // The send-to-all switch shows in a bidder thread and starts off.
            Assert.True(AppRun.Shows(toAll) && !toAll.IsToggled);
            AppRun.OnMain(() => toAll.IsToggled = true);
            thread.MessageText = "Site walk is Friday.";
            thread.SendNewMessage.Execute(null);
            await WaitAsync(() => Texts(run).Length == 3);
            AppRun.OnMain(run.Activity.OnBackPressed);
            await SettleAsync<BidConversationsPage>(run);
            // The second bidder's thread holds only the message sent to all bidders.
            bids.NavigateToConversation.Execute(bids.BidConversations.SelectMany(g => g).Single(b => b.BidderDisplayName == "Volt Bros"));
            await SettleAsync<ConversationThreadPage>(run);
            await WaitAsync(() => Texts(run).SequenceEqual(new[] { "Site walk is Friday." }));
            // SendToAllBidders is off again after the send.
            Assert.False(thread.SendToAllBidders);

            // Signed in as the first bidder, the bid row's latest comment is the message sent to
            // all.
            var partners = await SignOutAndOpenTheConversationsAsync(run, "ace@acepower.example", "wire-up");
            Assert.Equal("Site walk is Friday.", partners.ProjectConversations.Single(c => c.CType == CommentType.Bid).CommentText);
        }

        [Theory]
        [InlineData("ace@acepower.example", "wire-up", "Ace Electric", new[] { "Can you start in March?" })]
        [InlineData("volt@voltbros.example", "live-wire", "Volt Bros", new[] { "Our bid includes the panel.", "Thanks, we'll review it." })]
        public async Task EachBidderSeesOnlyItsOwnThread(string email, string password, string bidder, string[] texts)
        {
            // Three bidder comments are seeded, one for the first bidder and two for the second.
            // All are made visible to partners, so only the per-bidder filtering decides who sees
            // which.
            using var run = new AppRun(data =>
            {
                AddVoltBros(data);
                ((JArray)data["bidders"]).Add(new JObject { ["BidderId"] = 2, ["BidRequestId"] = 1, ["BidderDisplayName"] = "Volt Bros", ["UserOId"] = 5 });
                Comments(data).Add(Comment(20, 10, 1, "Bidder", "Can you start in March?", "2026-12-13T09:00:00", 4));
                Comments(data).Add(Comment(21, 10, 2, "Bidder", "Our bid includes the panel.", "2026-12-13T10:00:00", 5));
                Comments(data).Add(Comment(22, 10, 2, "Bidder", "Thanks, we'll review it.", "2026-12-13T11:00:00", 1));
                Comments(data).OfType<JObject>().Where(m => (string)m["CommentTypeId"] == "Bidder").ToList().ForEach(m => m["IsVisibleToPartner"] = true);
            });
            var inbox = await OpenInboxAsync(run, null, email, password);
            inbox.NavigateToProjectConversations.Execute(inbox.LatestProjectConversations.Single());
            var conversations = Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));

            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations.Single(c => c.CType == CommentType.Bid));
            var bids = Model<BidConversationsPageViewModel>(await SettleAsync<BidConversationsPage>(run));
            // Single fails if a bidder sees any other bidder's row.
            var own = bids.BidConversations.SelectMany(g => g).Single();
            Assert.Equal(bidder, own.BidderDisplayName);
            bids.NavigateToConversation.Execute(own);
            await SettleAsync<ConversationThreadPage>(run);

            await WaitAsync(() => Texts(run).SequenceEqual(texts));
        }

        [Theory]
        [InlineData("Everyone", true)]
        [InlineData("Off", false)]
        public async Task ANewMessageIsSeenByTheClientWhenTheProjectSharesConversationsWithClients(string clientSetting, bool seen)
        {
            // ClientConversationVisibilityType on the project decides whether the client sees new
            // messages.
            using var run = new AppRun(data => data["projects"][0]["ClientConversationVisibilityType"] = clientSetting);
            var thread = await OpenMessagesThreadAsync(run);
            thread.MessageText = "Drywall starts Monday.";
            thread.SendNewMessage.Execute(null);
            await WaitAsync(() => Texts(run).Length == 3);

            var clients = await SignOutAndOpenTheConversationsAsync(run, "lee.client@mail.example", "our-house");
            Assert.Equal(seen, clients.ProjectConversations.Any(c => c.CommentText == "Drywall starts Monday."));
        }

        [Fact]
        public async Task ACommentIsHiddenFromTheClientAndItsThreadIsSharedWithAPartner()
        {
            using var run = new AppRun();
            var thread = await OpenMessagesThreadAsync(run);
            // The first bubble's badge opens the comment's visibility page.
            TapBadge(run);
            var visibility = Model<CommentVisibilityPageViewModel>(await SettleAsync<CommentVisibilityPage>(run));
            // Comments start visible to the client, as the Comment helper and sample seed them.
            Assert.True(visibility.ClientMessageVisibility);

            // The property is set before the command runs, and the command stores the new value.
            visibility.ClientMessageVisibility = false;
            visibility.ToggleClientVisibility.Execute(null);
            // The stored comment's IsVisibleToClient turns false once the server has the change.
            await WaitAsync(() => !(bool)Stored(run, "comments", "CommentOId", 1)["IsVisibleToClient"]);
            // The update-partners button is found by its command and shows once the comment is
            // hidden from the client.
            var updatePartners = AllOf(run.CurrentPage).OfType<ContentButton>().Distinct().Single(b => b.Command == visibility.NavigateToUpdatePartners);
            Assert.True(updatePartners.IsVisible);
            AppRun.OnMain(() => ((TapGestureRecognizer)updatePartners.GestureRecognizers[0]).SendTapped(updatePartners));
            var partners = Model<SelectPartnersPageViewModel>(await SettleAsync<SelectPartnersPage>(run));
            // The thread's one partner is toggled on, and popping back returns to the visibility
            // page.
            partners.TogglePartnerSelection.Execute(partners.Partners.Single());
            await run.CurrentPage.Navigation.PopAsync();
            await SettleAsync<CommentVisibilityPage>(run);

            // The server keeps the thread's partner under threadPartners as ContractorPartnerOId
            // 4.
            await WaitAsync(() => run.Server.Services.GetService(typeof(Store)) is Store store && store.Where("threadPartners", p => Store.Int(p, "ContractorPartnerOId") == 4).Any());
            // The visibility page lists the picked partner as its only selected partner.
            Assert.Equal(4, Assert.Single(visibility.SelectedPartners).UserOId);
        }

        [Fact]
        public async Task TheContractorComposesAMessageKeptFromPartnersAndOneSharedWithThemThenPicksOnePartner()
        {
            // Two partners are on the project, and it is set to share conversations with project
            // partners.
            using var run = new AppRun(data =>
            {
                AddVoltBros(data);
                data["projects"][0]["PartnerConversationVisibilityType"] = "Visible_To_Project_Partners";
            });
            var inbox = await OpenInboxAsync(run);
            inbox.NavigateToSelectProject.Execute(null);
            var projects = Model<SelectProjectPageViewModel>(await SettleAsync<SelectProjectPage>(run));
            projects.NavigateToComposeNewMessage.Execute(projects.Projects.Single(p => p.Name == "Park Residence"));
            var compose = Model<ComposeNewMessagePageViewModel>(await SettleAsync<ComposeNewMessagePage>(run));

            // The first message is sent hidden from partners, the second shared with them.
            await OpenVisibilityAsync(run, compose);
            await SendComposedAsync(run, compose, false, "Budget talk stays in the family.");
            await OpenVisibilityAsync(run, compose);
            await SendComposedAsync(run, compose, true, "Electricians start Monday.");

            // The visibility page is opened a third time so partners can be picked for the third
            // message.
            var visibility = await OpenVisibilityAsync(run, compose);
            var updatePartners = AllOf(run.CurrentPage).OfType<ContentButton>().Distinct().Single(b => b.Command == visibility.NavigateToUpdatePartners);
            Assert.True(updatePartners.IsVisible);
            AppRun.OnMain(() => ((TapGestureRecognizer)updatePartners.GestureRecognizers[0]).SendTapped(updatePartners));
            var partners = Model<SelectPartnersPageViewModel>(await SettleAsync<SelectPartnersPage>(run));
            // All partners start selected, and the second partner (user 5) is deselected before
            // the third message is sent.
            Assert.True(partners.Partners.All(p => p.IsSelected));
            partners.TogglePartnerSelection.Execute(partners.Partners.Single(p => p.Type.UserOId == 5));
            await run.CurrentPage.Navigation.PopAsync();
            await SettleAsync<VisibilityPage>(run);
            await SendComposedAsync(run, compose, true, "Ace pulls the panel Thursday.");

            // The deselected partner sees no messages thread at all, since nothing shared reached
            // user 5.
            var voltsView = await SignOutAndOpenTheConversationsAsync(run, "volt@voltbros.example", "live-wire");
            Assert.DoesNotContain(CommentType.Message, voltsView.ProjectConversations.Select(c => c.CType));
            var acesView = await SignOutAndOpenTheConversationsAsync(run, "ace@acepower.example", "wire-up");
            // The remaining partner sees the two shared messages and not the one kept from
            // partners.
            acesView.NavigateToConversationThread.Execute(acesView.ProjectConversations.Single(c => c.CType == CommentType.Message));
            await SettleAsync<ConversationThreadPage>(run);
            await WaitAsync(() => Texts(run).SequenceEqual(new[] { "Electricians start Monday.", "Ace pulls the panel Thursday." }));
        }

        [Fact]
        public async Task ACommentIsMovedToATodoAndAReplyThereLandsInTheTodo()
        {
            using var run = new AppRun();
            // The helper leaves the to-do's thread on screen with the moved comment as its only
            // bubble.
            var thread = await MoveTheFirstCommentToATodoAsync(run);

            Assert.Equal(new[] { "Framing inspection passed this morning." }, Texts(run));
            Assert.Equal((int)CommentType.ToDo, (int)Stored(run, "comments", "CommentOId", 1)["CommentTypeId"]);
            thread.MessageText = "Trim is ordered.";
            thread.SendNewMessage.Execute(null);
            await WaitAsync(() => Texts(run).Length == 2);
            var reply = Stored(run, "comments", "CommentText", "Trim is ordered.");
            Assert.Equal((1, CommentType.ToDo), (Store.Int(reply, "CommentFK"), reply["CommentTypeId"].ToObject<CommentType>()));
        }

        [Fact]
        public async Task AfterAMoveTheConversationsListShowsTheTodosThread()
        {
            using var run = new AppRun();
            await MoveTheFirstCommentToATodoAsync(run);

            // Popping the to-do's thread returns to the project's conversations.
            await run.CurrentPage.Navigation.PopAsync();
            var conversations = Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));

            Assert.Equal("Order window trim", conversations.ProjectConversations.Single(c => c.CType == CommentType.ToDo).DisplayedItemName);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The seeded comments array, which tests add to or edit before the app starts.
        /// </summary>
        private static JArray Comments(JObject data) => (JArray)data["comments"];

        /// <summary>
        /// The sample's question, answered by the client, and the client's follow-up.
        /// </summary>
        internal static readonly string[] QuestionThread = { "Which finish do you want for the bath fixtures?", "Matte black, please.", "We'd prefer the matte black fixtures." };

        /// <summary>
        /// Gives the sample's first question its answer, by UserOId 3, so the thread shows it as
        /// the second entry of QuestionThread.
        /// </summary>
        internal static void Answered(JObject data)
        {
            data["questions"][0]["AnswerText"] = QuestionThread[1];
            data["questions"][0]["AnswerDate"] = "2026-12-10T08:00:00";
            data["questions"][0]["AnswerUserInfo"] = new JObject { ["UserOId"] = 3 };
        }

        /// <summary>
        /// Builds a comment as the sample stores it. CommentFK is the id of the thread's item and
        /// CommentTypeId its type name, and every comment starts visible to the client.
        /// </summary>
        private static JObject Comment(int id, int projectId, int threadId, string type, string text, string date, int userId) => new JObject
        {
            ["CommentOId"] = id,
            ["ProjectId"] = projectId,
            ["CommentFK"] = threadId,
            ["CommentTypeId"] = type,
            ["CommentText"] = text,
            ["CommentDateTime"] = date,
            ["UserOId"] = userId,
            ["IsVisibleToClient"] = true
        };

        /// <summary>
        /// Adds a second trade partner, Volt Bros, to the sample's project.
        /// </summary>
        private static void AddVoltBros(JObject data)
        {
            ((JArray)data["users"]).Add(new JObject { ["UserOId"] = 5, ["Email"] = "volt@voltbros.example", ["Password"] = "live-wire", ["ContractorId"] = 1,
                ["CoConUserType"] = "Partner", ["DisplayName"] = "Volt Bros", ["IsActive"] = true });
            // PartnerIds 4 and 5 put both partners on the sample project.
            data["projects"][0]["PartnerIds"] = new JArray(4, 5);
        }

        /// <summary>
        /// Values are compared as strings so numeric and text fields both match; Single fails on no
        /// match or several.
        /// </summary>
        private static JObject Stored(AppRun run, string collection, string key, object value) =>
            ((Store)run.Server.Services.GetService(typeof(Store))).Where(collection, item => item[key]?.ToString() == value.ToString()).Single();

        /// <summary>
        /// Each page's view model is its BindingContext.
        /// </summary>
        private static T Model<T>(Page page) => (T)page.BindingContext;

        /// <summary>
        /// The line under each inbox row's project name (author · type · item), as the list's
        /// template makes the rows.
        /// </summary>
        private static string[] InboxRows(AppRun run) => Rows.Of((ListView)run.Find("ProjectConversationsDisplay"))
            .Select(row => string.Concat(AllOf(row).OfType<Label>().Single(l => l.FormattedText != null).FormattedText.Spans.Select(s => s.Text))).ToArray();

        /// <summary>
        /// The page's menu of item types: the list in the conversations' footer, or the move targets.
        /// </summary>
        private static ListView MenuList(AppRun run) => AllOf(run.CurrentPage).OfType<ListView>().Distinct()
            .SelectMany(list => list.Footer is Element footer ? AllOf(footer).OfType<ListView>().Prepend(list) : new[] { list })
            .Single(l => l.ItemsSource is IEnumerable<ItemType>);

        /// <summary>
        /// Each row of the menu as it shows, rows joined by "|": its words, "&gt;" for its chevron and
        /// "—" for a line.
        /// </summary>
        private static string MenuRows(AppRun run) => string.Join("|", Rows.Of(MenuList(run)).Select(row => string.Join(" ",
            AllOf(row).Where(AppRun.Shows).Select(e => e switch { Label l => l.Text, Image => ">", BoxView => "—", _ => null }).Where(t => t != null))));

        /// <summary>
        /// The comment bubbles of the thread on screen, one per row of its list, as the list's
        /// template makes them.
        /// </summary>
        private static CommentDisplay[] Bubbles(AppRun run)
        {
            // TemplatedItems is grouped; each group's cells are ViewCells whose view is a
            // CommentDisplay.
            var rows = ((ITemplatedItemsView<Cell>)run.Find("commentsList")).TemplatedItems;
            // Groups and cells are walked in order, so the bubbles come out in on-screen order.
            return Enumerable.Range(0, rows.Count).Select(rows.GetGroup)
                .SelectMany(group => Enumerable.Range(0, group.Count).Select(i => (CommentDisplay)((ViewCell)group[i]).View)).ToArray();
        }

        /// <summary>
        /// Each bubble's text is read from the ChatText of its commentTextDisplay label.
        /// </summary>
        private static string[] Texts(AppRun run) => Bubbles(run).Select(b => ((ChatTextLabel)Part(b, "commentTextDisplay")).ChatText).ToArray();

        /// <summary>
        /// Part returns the first element in the pre-order walk with that AutomationId.
        /// </summary>
        private static Element Part(Element root, string automationId) => AllOf(root).First(e => e.AutomationId == automationId);

        /// <summary>
        /// Walks the logical tree in pre-order, root first, as Part and the row readers need.
        /// </summary>
        private static IEnumerable<Element> AllOf(Element root) => ((IElementController)root).LogicalChildren.SelectMany(AllOf).Prepend(root);

        /// <summary>
        /// Taps the visibility badge of the thread's first bubble.
        /// </summary>
        private static void TapBadge(AppRun run)
        {
            // The badge must be visible before its tap gesture is raised on the main thread.
            var badge = (View)Part(Bubbles(run)[0], "toggleVisibilityAction");
            Assert.True(badge.IsVisible);
            AppRun.OnMain(() => ((TapGestureRecognizer)badge.GestureRecognizers[0]).SendTapped(badge));
        }

        /// <summary>
        /// Takes a photo with the camera (a small file) through the thread's picture action sheet.
        /// </summary>
        private static void TakePhoto(ConversationThreadPageViewModel thread)
        {
            string photo = Path.GetTempFileName();
            // The picture is a temporary file of fixed bytes; CrossMedia.PhotoPath is the path the
            // camera hands back.
            File.WriteAllBytes(photo, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Plugin.Media.CrossMedia.PhotoPath = photo;
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Take picture");
            thread.AddImage.Execute(null);
        }

        /// <summary>
        /// Shared wait with a ten-second limit.
        /// </summary>
        private static Task WaitAsync(Func<bool> condition) => AppRun.Until(condition, seconds: 10);

        /// <summary>
        /// Turns the thread's notifications off and gives the kind of item the back-end keeps that
        /// setting for.
        /// </summary>
        internal static async Task<NotificationAssociationType> TurnOffNotificationsAsync(AppRun run, ConversationThreadPageViewModel thread)
        {
            // The list is read before the toggle and polled after it, so it must be the store's
            // live collection of saved notification settings.
            var saved = ((Store)run.Server.Services.GetService(typeof(Store))).Items("customNotifications");
            // The toggle is used only once the toolbar item shows, which needs a push token.
            await WaitAsync(() => thread.IsNotificationToolbarItemVisible);
            thread.ToggleNotification.Execute(null);
            await WaitAsync(() => saved.Count > 0);
            return saved.Single()["NotificationAssociationType"].ToObject<NotificationAssociationType>();
        }

        /// <summary>
        /// Waits for the page and for the load its appearing starts.
        /// </summary>
        private static async Task<T> SettleAsync<T>(AppRun run) where T : Page
        {
            // Waits for the page, pauses 300 ms for its appearing load, then waits again and
            // returns the page current at that point.
            await run.WaitForPageAsync<T>();
            await Task.Delay(300);
            return await run.WaitForPageAsync<T>();
        }

        /// <summary>
        /// Signs in (by default as the contractor admin), hands the device a push token if given, and
        /// opens the inbox tab.
        /// </summary>
        private static async Task<CommunicationsPageViewModel> OpenInboxAsync(AppRun run, string pushToken = null,
            string email = "dana@harborline.example", string password = "build-it")
        {
            var tabs = (MainTabPage)await run.SignInAsync<MainTabPage>(email, password);
            if (pushToken != null)
                new FcmListenerService().OnNewToken(pushToken);
            // The main tabs fill in after sign-in, so the Communications tab is waited for before
            // being selected.
            await WaitAsync(() => tabs.Children.Any(c => (c as NavigationPage)?.RootPage is CommunicationsPage));
            tabs.CurrentPage = tabs.Children.First(c => (c as NavigationPage)?.RootPage is CommunicationsPage);
            return Model<CommunicationsPageViewModel>(await SettleAsync<CommunicationsPage>(run));
        }

        /// <summary>
        /// Goes back to the main tabs and signs out through the settings tab.
        /// </summary>
        internal static async Task SignOutAsync(AppRun run)
        {
            var main = (NavigationPage)Application.Current.MainPage;
            // Popping to the root makes the main tabs current whatever page the test ended on.
            await main.PopToRootAsync();
            var tabs = (MainTabPage)main.RootPage;
            // The settings page is the last tab; SignOut is tapped once its command is enabled.
            tabs.CurrentPage = tabs.Children.Last();
            await AppRun.TapWhenEnabledAsync(Model<AppSettingsPageViewModel>(await run.WaitForPageAsync<AppSettingsPage>()).SignOut);
        }

        /// <summary>
        /// Signs out, then signs in as another user and opens the conversations of that user's one
        /// project.
        /// </summary>
        private static async Task<ConversationsPageViewModel> SignOutAndOpenTheConversationsAsync(AppRun run, string email, string password)
        {
            await SignOutAsync(run);
            var inbox = await OpenInboxAsync(run, null, email, password);
            // Single holds for the users passed here, each on one project.
            inbox.NavigateToProjectConversations.Execute(inbox.LatestProjectConversations.Single());
            return Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));
        }

        private static async Task<ConversationsPageViewModel> OpenConversationsAsync(AppRun run, string pushToken = null)
        {
            var inbox = await OpenInboxAsync(run, pushToken);
            // The contractor's inbox lists two projects, so the sample project is picked by name.
            inbox.NavigateToProjectConversations.Execute(inbox.LatestProjectConversations.Single(c => c.ProjectName == "Park Residence"));
            return Model<ConversationsPageViewModel>(await SettleAsync<ConversationsPage>(run));
        }

        private static async Task<ConversationThreadPageViewModel> OpenMessagesThreadAsync(AppRun run, string pushToken = null)
        {
            var conversations = await OpenConversationsAsync(run, pushToken);
            // The messages thread is the sample project's Message conversation.
            conversations.NavigateToConversationThread.Execute(conversations.ProjectConversations.Single(c => c.CType == CommentType.Message));
            return Model<ConversationThreadPageViewModel>(await SettleAsync<ConversationThreadPage>(run));
        }

        /// <summary>
        /// Taps the visibility icons of the message being composed.
        /// </summary>
        private static async Task<VisibilityPageViewModel> OpenVisibilityAsync(AppRun run, ComposeNewMessagePageViewModel compose)
        {
            // The visibility icons are found by the compose model's NavigateToVisibilityPage
            // command.
            var icons = AllOf(run.CurrentPage).OfType<ContentButton>().Distinct().Single(b => b.Command == compose.NavigateToVisibilityPage);
            AppRun.OnMain(() => ((TapGestureRecognizer)icons.GestureRecognizers[0]).SendTapped(icons));
            return Model<VisibilityPageViewModel>(await SettleAsync<VisibilityPage>(run));
        }

        /// <summary>
        /// Turns the partner switch of the visibility page on screen, goes back, types the message,
        /// sends it and closes the thread that opens.
        /// </summary>
        private static async Task SendComposedAsync(AppRun run, ComposeNewMessagePageViewModel compose, bool toPartners, string text)
        {
            var visibility = Model<VisibilityPageViewModel>(run.CurrentPage);
            // The partner switch is found by its SwitchCommand and must be enabled and visible
            // before it is set.
            var partnerSwitch = AllOf(run.CurrentPage).OfType<Switch>().Distinct().Single(s => SwitchCommand.GetCommand(s) == visibility.TogglePartnerVisibility);
            Assert.Equal((true, true), (partnerSwitch.IsEnabled, partnerSwitch.IsVisible));
            AppRun.OnMain(() => partnerSwitch.IsToggled = toPartners);
            // The compose model must take the switch's value before the page is left.
            await WaitAsync(() => compose.IsNewMessageVisibleToPartner == toPartners);
            await run.CurrentPage.Navigation.PopAsync();
            await SettleAsync<ComposeNewMessagePage>(run);
            compose.MessageText = text;
            await AppRun.TapWhenEnabledAsync(compose.SendNewMessage);
            // Sending opens the new thread, and back returns to the compose page so the next
            // message can be composed.
            await SettleAsync<ConversationThreadPage>(run);
            AppRun.OnMain(run.Activity.OnBackPressed);
            await SettleAsync<ComposeNewMessagePage>(run);
        }

        /// <summary>
        /// Opens the project's messages, taps the first comment's badge and moves that comment to
        /// the to-do "Order window trim", which the thread page then shows.
        /// </summary>
        private static async Task<ConversationThreadPageViewModel> MoveTheFirstCommentToATodoAsync(AppRun run)
        {
            var thread = await OpenMessagesThreadAsync(run);
            TapBadge(run);
            var visibility = Model<CommentVisibilityPageViewModel>(await SettleAsync<CommentVisibilityPage>(run));
            // The move button shows for this comment on its visibility page.
            Assert.True(visibility.IsMoveCommentButtonVisible);

            visibility.NavigateToMoveComment.Execute(null);
            var move = Model<MoveCommentTopicPageViewModel>(await SettleAsync<MoveCommentTopicPage>(run));
            // A message is not offered a move into the messages it is already in.
            Assert.Equal("Drawings >|To Dos >|Current Selections >|Work Orders >", MenuRows(run));
            // To_Dos opens the to-dos as move targets, and picking "Order window trim" moves the
            // comment there.
            move.NavigateToMoreConversations.Execute(ItemType.To_Dos);
            var topics = Model<CommunicationSelectableItemsPageViewModel>(await SettleAsync<CommunicationSelectableItemsPage>(run));
            topics.NavigateToConversation.Execute(topics.CommunicationItems.Single(i => i.ItemName == "Order window trim"));
            await SettleAsync<ConversationThreadPage>(run);
            // The thread page turns into the to-do's thread, titled with its name and holding the
            // one moved comment.
            await WaitAsync(() => thread.PageTitle == "Order window trim" && Texts(run).Length == 1);
            return thread;
        }

        #endregion
    }
}
