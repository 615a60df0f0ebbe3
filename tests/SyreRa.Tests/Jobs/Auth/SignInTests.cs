/*
 * Drives the app's sign-in page against the in-process server. It checks four outcomes: good
 * credentials reach the main tabs and register the device's push token; rejected credentials show
 * one invalid-credentials dialog; the reset form reports whether mail was sent; a client with no
 * project is stopped. Each test builds its own AppRun and waits for the sign-in page. Tests that
 * check dialogs clear the recorded ones first, so only dialogs raised by their own steps can
 * match.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.UI.Entities.PageModels.Auth;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.Auth;
using Xamarin.Forms;
using Xunit;
using static SyreRa.Tests.Jobs.Auth.Poll;

namespace SyreRa.Tests.Jobs.Auth
{
    [Collection("Jobs")]
    public class SignInTests
    {
        [Fact]
        public async Task GoodCredentialsReachTheMainTabsAndRegisterTheDevice()
        {
            using var run = new AppRun();
            await run.WaitForPageAsync<SignInPage>();
            // The token is delivered before anyone signs in, so the registration checked below has
            // to use the token held from before sign-in.
            new FcmListenerService().OnNewToken("push-token-7");

            await run.SignInAsync<MainTabPage>("sam@harborline.example", "field-day");

            Store store = run.Server.Services.GetRequiredService<Store>();
            // The check polls instead of asserting once, because registration can finish after the
            // main tabs show. The stored row must pair user 2 with exactly this token.
            await Until(() => store.Where("devices", d => (int)d["UserId"] == 2 && (string)d["MobileDevicePNSToken"] == "push-token-7").Any(), "device registered");
        }

        /// <summary>
        /// Three different inputs share one outcome: an address without a top-level domain, a
        /// password of only spaces, and a wrong password each raise the same dialog.
        /// </summary>
        [Theory]
        [InlineData("dana@harborline", "build-it")]
        [InlineData("dana@harborline.example", "  ")]
        [InlineData("dana@harborline.example", "wrong-one")]
        public async Task RejectedSignInShowsTheInvalidMessageAndStaysOnSignIn(string email, string password)
        {
            using var run = new AppRun();
            await run.WaitForPageAsync<SignInPage>();
            Dialogs.Clear();

            run.Type("emailEntry", email);
            run.Type("passwordEntry", password);
            run.Tap("signInAction");

            await UntilDialog("InvalidEmailAddressOrPassword", "PleaseTryAgain");
            Assert.IsType<SignInPage>(run.CurrentPage);
        }

        [Theory]
        [InlineData("lee.client@mail.example", "EmailSent", "EmailSuccessBody")]
        [InlineData("nobody@mail.example", "ValidationFailed", "InvalidEmail")]
        public async Task ResetPasswordTellsWhetherTheMailWasSent(string email, string titleKey, string messageKey)
        {
            using var run = new AppRun();
            var page = await run.WaitForPageAsync<SignInPage>();
            var model = Vm<SignInPageViewModel>(page);
            Dialogs.Clear();
            // Distinct keeps a button reached twice in the tree from making Single throw. Matching
            // by command finds the toggle whatever its text says.
            var switchButton = page.Descendants().OfType<Button>().Distinct().Single(b => b.Command == model.SwitchScreenContext);
            Assert.Equal("Forgot password", switchButton.Text);

            AppRun.OnMain(() => ((IButtonController)switchButton).SendClicked());
            // The text flip shows that the reset form is up before its entry is typed into.
            await AppRun.Until(() => switchButton.Text == "Back to sign in", "The button's back-to-sign-in text");
            run.Type("resetEmailEntry", email);
            model.ResetPassword.Execute(null);

            await UntilDialog(titleKey, messageKey);
        }

        [Fact]
        public async Task AClientWithoutAProjectIsToldSoAndStaysSignedOut()
        {
            using var run = new AppRun(data =>
            {
                // User 3 becomes a client, and every project loses its client list, so that user's
                // sign-in finds no project.
                data["users"].First(u => (int)u["UserOId"] == 3)["CoConUserType"] = "Client";
                foreach (JToken project in data["projects"])
                    project["ClientIds"] = new JArray();
            });
            await run.WaitForPageAsync<SignInPage>();
            Dialogs.Clear();

            run.Type("emailEntry", "lee.client@mail.example");
            run.Type("passwordEntry", "our-house");
            run.Tap("signInAction");

            await UntilDialog("Error_Title_Oops", "LoginErrorClientNoActiveProjects");
            // Landing on the sign-in page again after a relaunch shows that the refused sign-in
            // left no saved session.
            run.Relaunch();
            await run.WaitForPageAsync<SignInPage>();
        }
    }
}
