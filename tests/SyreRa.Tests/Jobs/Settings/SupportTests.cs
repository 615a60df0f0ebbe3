/*
 * Checks the support page, reached from settings, by clicking its native views on the main thread.
 * A tap on a phone or email row opens a tel or mailto link through the Launcher. A long press
 * opens an action menu whose answer is queued on the dialog fake beforehand: Copy puts the number
 * on the clipboard and shows a toast, Call opens it, and Cancel opens nothing.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Widget;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages.DeadEnds;
using Xamarin.Essentials;
using Xunit;

namespace SyreRa.Tests.Jobs.Settings
{
    [Collection("Jobs")]
    public class SupportTests
    {
        [Fact]
        public async Task SupportCallsEmailsAndCopiesWithAToast()
        {
            using var run = new AppRun();
            var support = await OpenAsync(run);
            int opened = Launcher.Opened.Count, toasts = Toast.Shown.Count;

            AppRun.OnMain(() => AppRun.NativeView(run.Find("usCanadaAction")).PerformClick());
            AppRun.OnMain(() => AppRun.NativeView(run.Find("emailAction")).PerformClick());
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue("Copy");
            AppRun.OnMain(() => AppRun.NativeView(run.Find("ukPhoneAction")).PerformLongClick());
            // Waits for the toast, which is the last effect of the copy; the two taps before it
            // are checked afterwards.
            await AppRun.Until(() => Toast.Shown.Count > toasts, "The copy");

            // Only the two taps reach the Launcher; the long press answered with Copy launches
            // nothing.
            Assert.Equal(new[] { "tel:1-800-555-0100", "mailto:support@helpdesk.example" }, Launcher.Opened.Skip(opened).Select(u => u.OriginalString));
            var clipboard = (global::Android.Content.ClipboardManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ClipboardService);
            Assert.Equal("+44 (800) 5550100", clipboard.PrimaryClip.GetItemAt(0).Text);
            Assert.Equal("Copied +44 (800) 5550100 to clipboard", Toast.Shown.Skip(toasts).Single().Text);
        }

        [Theory]
        [InlineData("Call", "tel:+61 (1800) 555010")]
        [InlineData("Cancel", null)]
        public async Task TheLongPressMenuCallsOrDoesNothingWhenDismissed(string answer, string opened)
        {
            using var run = new AppRun();
            var support = await OpenAsync(run);
            int before = Launcher.Opened.Count;
            ((UserDialogs)UserDialogs.Instance).Answers.Enqueue(answer);

            AppRun.OnMain(() => AppRun.NativeView(run.Find("australiaPhoneAction")).PerformLongClick());

            // The wait ends once the queued answer has been taken and, for Call, once a launch is
            // recorded. Cancel has no launch to wait for, so the empty queue is its signal.
            await AppRun.Until(() => ((UserDialogs)UserDialogs.Instance).Answers.Count == 0 && (opened == null || Launcher.Opened.Count > before), "The menu");
            // The dialled link keeps the number's display formatting, with spaces and brackets
            // included.
            Assert.Equal(opened == null ? new string[0] : new[] { opened }, Launcher.Opened.Skip(before).Select(u => u.OriginalString));
        }

        private static async Task<SupportPageViewModel> OpenAsync(AppRun run)
        {
            var settings = await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it");
            ((AppSettingsPageViewModel)settings.BindingContext).NavigateToSupportPage.Execute(null);
            return await run.PageAsync<SupportPage, SupportPageViewModel>();
        }
    }
}
