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
    }
}
