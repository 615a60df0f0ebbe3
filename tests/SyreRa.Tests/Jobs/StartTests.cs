/*
 * Checks app start. A first launch with no stored user shows sign-in, and after signing in a
 * relaunch goes straight to the main tabs. Another test points the data folder at a path that does
 * not exist yet and checks the app still stores its files there.
 */
using System.IO;
using System.Threading.Tasks;
using SyreRa.UI.Pages.Auth;
using SyreRa.UI.Pages;
using Xunit;

namespace SyreRa.Tests.Jobs
{
    [Collection("Jobs")]
    public class StartTests
    {
        [Fact]
        public async Task WithNoStoredUserTheSignInPageShowsThenTheStoredUserReachesTheMainTabs()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");

            run.Relaunch();

            await run.WaitForPageAsync<MainTabPage>();
        }

        [Fact]
        public async Task AStartWithoutTheDataFolderKeepsTheAppsFilesInIt()
        {
            using var run = new AppRun();
            // Points XDG_DATA_HOME at a subfolder that was never created. The assertion below
            // needs files in it, so the relaunched app must have created it.
            string missing = Path.Combine(System.Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "missing");
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", missing);

            run.Relaunch();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");

            // Any file under AppDBHolder in the new folder shows the app used the changed
            // location.
            Assert.NotEmpty(Directory.EnumerateFiles(Path.Combine(missing, "AppDBHolder"), "*", SearchOption.AllDirectories));
        }
    }
}
