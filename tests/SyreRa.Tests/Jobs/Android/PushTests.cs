/*
 * Runs Firebase push handling inside a signed-in app run: a new token is registered with the test
 * server, a blank one reports notifications as off, and messages are posted as notifications only
 * while the app is in the background. The notification's reply action either posts the typed text
 * to the comment thread or, when empty, opens the thread through MainActivity. A questions
 * notification arriving as a new intent opens the questions thread, and back leads to the projects
 * list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Android;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.Tests.Jobs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xunit;

namespace SyreRa.Tests.Jobs.Android
{
    [Collection("Jobs")]
    public class PushTests
    {
        private static Task Until(Func<bool> condition) => AppRun.Until(condition);

        /// <summary>
        /// Builds a data message where only the title varies; the projectId and commentFK of 10 are
        /// what the reply and open paths carry back, as the later checks on 10 show.
        /// </summary>
        private static RemoteMessage Message(string title)
        {
            var bundle = new Bundle();
            foreach (var (key, value) in new[] { ("title", title), ("body", "Framing inspection moved"), ("projectId", "10"), ("commentFK", "10"), ("commentType", "0"), ("associatedItemName", "Park Residence") })
                bundle.PutString(key, value);
            return new RemoteMessage(bundle);
        }

        /// <summary>
        /// Sends the app to the background until disposed.
        /// </summary>
        private sealed class Background : IDisposable
        {
            private readonly AppRun _run;

            public Background(AppRun run)
            {
                _run = run;
                // Pausing the activity puts the app in the background; Dispose resumes it, and
                // with using that happens even when an assertion fails.
                run.Activity.PerformPause();
            }

            public void Dispose() => _run.Activity.PerformResume();
        }

        [Fact]
        public async Task ANewTokenIsSavedAndRegisteredWithTheServer()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var store = run.Server.Services.GetRequiredService<Store>();

            // A token arriving after sign-in is sent to the server and stored against the
            // signed-in user 1.
            new FcmListenerService().OnNewToken("token-1");

            // Registration runs asynchronously, so the server store is polled.
            await Until(() => store.Where("devices").Any(d => (string)d["MobileDevicePNSToken"] == "token-1" && Store.Int(d, "UserId") == 1));
        }

        [Fact]
        public void ABlankTokenTellsThatNotificationsAreOff()
        {
            using var run = new AppRun();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // The dialog recorder is cleared so only this test's dialog is counted.
            dialogs.Shown.Clear();

            new FcmListenerService().OnNewToken("");

            Assert.Equal("Push notifications: Notifications disabled", dialogs.Shown.Single());
        }

        [Fact]
        public async Task AMessageInTheBackgroundIsPostedAndATypedReplyPostsToItsThread()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            NotificationManager.Posted.Clear();
            // While the app is in front, the message posts no notification.
            new FcmListenerService().OnMessageReceived(Message("In front"));
            Assert.Empty(NotificationManager.Posted);

            using var background = new Background(run);
            new FcmListenerService().OnMessageReceived(Message("Lee Park"));
            new FcmListenerService().OnMessageReceived(Message("Sam Okafor"));

            // In the background each message gets its own notification, in arrival order, titled
            // with the message's title.
            Assert.Equal(new[] { "Lee Park", "Sam Okafor" }, NotificationManager.Posted.Select(p => p.Notification.ContentTitle));
            Notification posted = NotificationManager.Posted[0].Notification;
            Assert.Equal("syrera_push_notification_channel", posted.ChannelId);
            // The only action is the reply, which carries a remote input for the typed text.
            Notification.Action reply = posted.Actions.Single();
            Assert.Equal("Reply to message...", reply.Title);

            // Results are added to the action's own intent under KeyTextReply, the way the system
            // fills in a typed reply before the receiver gets it.
            Intent typed = reply.ActionIntent.Intent;
            var results = new Bundle();
            results.PutString(FcmListenerService.KeyTextReply, "On my way");
            RemoteInput.AddResultsToIntent(reply.RemoteInputs, typed, results);
            new MessageReplyReceiver().OnReceive(run.Activity, typed);

            // Handling the reply clears the active notifications.
            Assert.Empty(NotificationManager.FromContext(run.Activity).GetActiveNotifications());
            var store = run.Server.Services.GetRequiredService<Store>();
            // The typed text is posted as a comment with CommentFK 10; posting is asynchronous, so
            // the store is polled.
            await Until(() => store.Where("comments").Any(c => (string)c["CommentText"] == "On my way" && Store.Int(c, "CommentFK") == 10));
        }

        [Fact]
        public async Task AnEmptyReplyOpensTheThreadThroughMainActivity()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            using var background = new Background(run);
            NotificationManager.Posted.Clear();
            Context.StartedActivities.Clear();
            new FcmListenerService().OnMessageReceived(Message("Lee Park"));

            // The intent is delivered with no typed text, so the receiver opens the app instead of
            // posting.
            new MessageReplyReceiver().OnReceive(run.Activity, NotificationManager.Posted.Single().Notification.Actions.Single().ActionIntent.Intent);

            Intent opened = Context.StartedActivities.Single();
            // MainActivity is started with the message's projectId and commentFK so it can open
            // the thread.
            Assert.Equal(typeof(MainActivity).FullName, opened.Component.ClassName);
            Assert.Equal("10", opened.GetStringExtra("projectId"));
            Assert.Equal("10", opened.GetStringExtra("commentFK"));
        }

        [Fact]
        public async Task AQuestionsNotificationOpensTheQuestionsThread()
        {
            // The server starts with CommunicationsJobsTests.Answered applied, so the question
            // thread has comments.
            using var run = new AppRun(CommunicationsJobsTests.Answered);
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");

            // The intent arrives while the app is in the background, and the using block resumes
            // the app before the thread page is awaited.
            using (new Background(run))
                run.Activity.PerformNewIntent(new Intent().PutExtra("projectId", "10").PutExtra("commentFK", "0").PutExtra("questionId", "1"));

            var thread = (ConversationThreadPageViewModel)(await run.WaitForPageAsync<ConversationThreadPage>()).Model;
            // Comments load asynchronously, so the thread is polled until some group has an item.
            await Until(() => thread.Comments.SelectMany(g => g).Any());
            Assert.Equal(CommunicationsJobsTests.QuestionThread, thread.Comments.SelectMany(g => g).Select(c => c.CommentText));

            // Back is pressed on the main thread and leads to the projects page, whose list is
            // then awaited to fill.
            AppRun.OnMain(run.Activity.OnBackPressed);
            var projects = (ProjectsPageViewModel)(await run.WaitForPageAsync<ProjectsPage>()).Model;
            await Until(() => projects.Projects.Any());
        }
    }
}
