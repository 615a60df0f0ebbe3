/*
 * Runs Android platform pieces end to end: a web view download queued with or without its cookies
 * and then its completion broadcast, speech recognition handing its result back through the
 * activity result, and the bottom navigation popping a tab to its root when the active item is
 * selected again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Speech;
using Android.Webkit;
using Autofac;
using Google.Android.Material.BottomNavigation;
using SyreRa.Android.Interfaces;
using SyreRa.Android.Platform;
using SyreRa.Android.Renderers;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Android
{
    [Collection("Jobs")]
    public class PlatformTests
    {
        [Fact]
        public async Task AWebViewDownloadIsEnqueuedWithItsCookiesAndItsCompletionOpensTheDownloads()
        {
            using var run = new AppRun();
            // The download and activity recorders are static, so they are cleared to hold only
            // this test's requests.
            DownloadManager.Enqueued.Clear();
            Context.StartedActivities.Clear();
            string url = run.Server.Urls.First() + "/files/2/plans-rev3.pdf";
            // The cookie is set for the download URL, so it can be read back for that URL when the
            // request is built.
            CookieManager.Instance.SetCookie(url, "session=abc");
            var downloads = CoreInitializer.Container.Resolve<IFileDownloadService>();

            // The final true adds the URL's cookies to the request; the second call leaves the
            // flag out, and its request carries no Cookie header.
            await downloads.StartFileDownloadAsync(url, "plans-rev3.pdf", "application/pdf", true);
            await downloads.StartFileDownloadAsync(url, "plans-copy.pdf");

            // Each request saves under the file name it was given, in the order queued.
            Assert.Equal(new[] { "plans-rev3.pdf", "plans-copy.pdf" }, DownloadManager.Enqueued.Select(r => r.DestinationSubPath));
            Assert.Contains("session=abc", DownloadManager.Enqueued[0].Headers["Cookie"]);
            Assert.False(DownloadManager.Enqueued[1].Headers.ContainsKey("Cookie"));

            // A download-complete broadcast for id 1 makes the receiver open the system downloads
            // view.
            new FileDownloadBroadcastReceiver().OnReceive(run.Activity, new Intent("android.intent.action.DOWNLOAD_COMPLETE").PutExtra(DownloadManager.ExtraDownloadId, 1L));
            Assert.Equal(DownloadManager.ActionViewDownloads, Context.StartedActivities.Single().Action);
        }

        /// <summary>
        /// Ok returns the first recognised phrase; Canceled returns null.
        /// </summary>
        [Theory]
        [InlineData(Result.Ok, "measure twice")]
        [InlineData(Result.Canceled, null)]
        public async Task SpeechComesBackToItsCaller(Result result, string expected)
        {
            using var run = new AppRun();
            var speech = CoreInitializer.Container.Resolve<ISpeechRecognitionServiceBase>();
            speech.StartRecording();
            // StartRecording launched the recognizer with request code 0, so the activity holds a
            // pending result for it.
            Assert.True(run.Activity.PendingResults.ContainsKey(0));

            // Delivering the result for code 0 is what lets GetResult finish.
            run.Activity.PerformActivityResult(0, result, new Intent().PutStringArrayListExtra(RecognizerIntent.ExtraResults, new List<string> { "measure twice" }));

            Assert.Equal(expected, await speech.GetResult());
        }

        [Fact]
        public async Task TappingTheActiveTabAgainPopsItToItsRoot()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var tabs = run.PagesOnScreen().OfType<MainTabPage>().Single();
            await run.WaitForPageAsync<ProjectsPage>();
            // The renderer holds the bottom navigation as its first child.
            var renderer = (MainTabPageRenderer)Xamarin.Forms.Platform.Android.Platform.GetRenderer(tabs);
            var projects = (NavigationPage)tabs.CurrentPage;
            // A second page is pushed so there is something to pop.
            await projects.PushAsync(new ContentPage());
            Assert.Equal(2, projects.Navigation.NavigationStack.Count);

            var bottomNav = (BottomNavigationView)renderer.GetChildAt(0);
            Assert.NotNull(bottomNav);
            // Setting the selected item to itself acts as tapping the active tab again.
            bottomNav.SelectedItemId = bottomNav.SelectedItemId;

            // The pop is asynchronous, so the stack is polled until only the root remains.
            await AppRun.Until(() => projects.Navigation.NavigationStack.Count == 1, "The pop to the tab's root");
            Assert.IsType<ProjectsPage>(projects.Navigation.NavigationStack.Single());
        }
    }
}
